/*
 * Moves an enemy across the node graph toward its current target, and handles damage and death.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float speed = 0.1f;
    // Start is called before the first frame update
    public float health;
    public float maxhealth = 1f;
    public Node target;
    public ParticleSystem splat;
    private Rigidbody2D rb;
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        health = maxhealth;
    }

    void Update()
    {
        if(health > 0)
        {
            // If the enemy is more than one unit from the target, it steers straight at it at
            // constant speed; otherwise it picks the next node.
            if (Vector3.Distance(target.pos, transform.position) > 1f)
            {
                rb.velocity = (target.pos - transform.position).normalized * speed;
            }
            else 
            {
                Node n = null;
                // The last neighbor whose tower is not ruined wins, so list order decides when
                // several towers still stand.
                foreach (GameObject go in target.neighbors)
                {
                    if (!go.GetComponent<Tower>().ruin) 
                    {
                        n = go.GetComponent<Tower>();
                    }
                }
                if (n == null) 
                {
                    // Falls back to a random neighbor when every neighbor is ruined; the int
                    // Random.Range excludes its upper bound.
                    n = target.neighbors[Random.Range(0, target.neighbors.Count)].GetComponent<Node>();                    
                }
                target = n;
            }
        }
        else
        {
            rb.velocity = Vector3.zero;
        }
    }

    public void Damage(float dmg)
    {
        health -= dmg;
        if(health <= 0)
        {
            // Scaling to zero hides the body at once, and the splat plays during the 0.1 second
            // delay before destruction.
            transform.localScale = Vector3.zero;
            splat.Play();
            Destroy(gameObject, 0.1f);
        }
    }
}
