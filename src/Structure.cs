/*
 * Reports enemies touching the tower body to EnemyHitTower, passing their health truncated to an
 * int.
 */
using UnityEngine;

public class Structure : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy") && !ourNode.ruin)
        {
            ourNode.EnemyHitTower((int)other.gameObject.GetComponent<Enemy>().health); 
        }
    }
    public Tower ourNode;
}
