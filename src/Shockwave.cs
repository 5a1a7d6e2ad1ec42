/*
 * Damages each entering enemy by twenty times the tower's resonator level while the tower stands.
 */
using UnityEngine;

public class Shockwave : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy") && !ourNode.ruin && ourNode.reson > 0)
        {
            other.gameObject.GetComponent<Enemy>().Damage(ourNode.reson * 20);
        }
    }
    public Tower ourNode;
}
