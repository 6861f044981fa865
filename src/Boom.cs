/*
 * Deals dame through changeBlood to each collider tagged Enemy within radius of this object's
 * position, then destroys its own object half a second later.
 */
using UnityEngine;

public class Boom : MonoBehaviour
{
    public void defaultBoom(int dame, float radius)
    {
        foreach (Collider2D c in Physics2D.OverlapCircleAll(transform.position, radius))
        {
            if (c.tag == "Enemy")
            {
                c.GetComponent<Enemy>().changeBlood(dame);
            }
        }
        Invoke("destroy", 0.5f);
    }

    public void destroy()
    {
        Destroy(gameObject);
    }
}
