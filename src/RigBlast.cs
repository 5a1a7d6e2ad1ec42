/*
 * An expanding blast that grows 10 percent each frame and hits entering enemies for dmg times 50.
 * It is destroyed once its y scale exceeds radius times 25.
 */
using UnityEngine;

public class RigBlast : MonoBehaviour
{
    public int dmg;
    public int radius;
    // Update is called once per frame
    void Update()
    {
        if (transform.localScale.y > radius * 25)
        {
            Destroy(gameObject);
        }
        transform.localScale *= 1.1f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy") && dmg > 0)
        {
            other.gameObject.GetComponent<Enemy>().Damage(dmg * 50);
        }
    }
}
