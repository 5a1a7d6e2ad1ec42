/*
 * Hands each enemy that enters this trigger to its tower's EnemyHitBarrier while that tower is not
 * ruined.
 */
using UnityEngine;

public class Barrier : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy") && !ourNode.ruin)
        {
            ourNode.EnemyHitBarrier(other.gameObject.GetComponent<Enemy>()); 
        }        
    }

    public Tower ourNode;
}
