/*
 * A projectile launched on a computed arc toward a target, turned to face its velocity and pulled
 * down by hand each physics step. On hitting an enemy it applies damage in one of three ways,
 * chosen by its level and bullet type: a blast, a hit that also slows, or a plain hit. It then
 * deactivates at once; a ground hit deactivates it after three seconds. BulletShoot must run
 * before the flight starts: it sets the damage, level and velocity, enables the collider and sets
 * the flag that FixedUpdate reads.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public class Bullet : MonoBehaviour
{
    public Rigidbody2D body;
    public Transform transformBody;

    /// <summary>
    /// Gates the rotation and gravity in FixedUpdate. Set by BulletShoot, cleared by an enemy or
    /// ground hit.
    /// </summary>
    private bool shoot;
    private int dame;
    private int lv;
    private Vector2 positionChild;

    private BoxCollider2D boxCollider2D;

    // Use this for initialization

    private void Awake()
    {
        init();
        shoot = false;
    }

    private void Start()
    {
        positionChild = transform.GetChild(0).position;
    }

    private void init()
    {
        body = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        transformBody = transform;
    }

    public void BulletShoot(Vector2 position, Vector2 target, float speedEnemy, int dame, int lv)
    {
        transformBody.position = new Vector3(position.x, position.y, -10);
        // Raising the aim point by a random 0.6 to 1.5 units varies where shots land.
        body.velocity = calculatorVelocity(transformBody.position, new Vector2(target.x, target.y + Random.Range(0.6f, 1.5f)), speedEnemy);
        this.dame = dame;
        this.lv = lv;
        // Every hit path disables the collider, so each launch must turn it back on.
        boxCollider2D.enabled = true;
        shoot = true;
    }

    private void FixedUpdate()
    {
        if (shoot)
        {
            // Points the bullet's right axis along its velocity; a velocity of (1, 1) gives 45
            // degrees.
            transformBody.eulerAngles = new Vector3(0, 0, Vector2.SignedAngle(Vector2.right, body.velocity.normalized));
            // Gravity is applied by hand: vertical speed drops by bulletDownVelocity per second.
            body.velocity = new Vector2(body.velocity.x, body.velocity.y - Time.deltaTime * StaticVar.bulletDownVelocity);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            // The collider is disabled before damage so that no further trigger fires for this
            // bullet.
            body.velocity = Vector2.zero;
            shoot = false;
            boxCollider2D.enabled = false;
            bulletDame(other);
        }
        else if (other.tag == "Ground")
        {
            boxCollider2D.enabled = false;
            body.velocity = Vector2.zero;
            shoot = false;
            delayDestroy();
        }
    }

    public long getTime()
    {
        try
        {
            // Ticks (100 ns each) from the 1970 epoch to local time now; returns 0 if the call
            // throws.
            return (System.DateTime.Now.Ticks - new System.DateTime( 1970, 1, 1 ).Ticks);
        }
        catch
        {
            return 0;
        }
    }

    public void bulletDame(Collider2D other)
    {
        positionChild = transformBody.GetChild(0).position;
        float plusDameTower = GameplayController.instance.plusDameTower;
        // With dame 100 and plusDameTower 0.2, this gives 120.
        int dame = (int)(this.dame * (1 + plusDameTower));
        int level = GameplayController.instance.level.level;
        // VIP levels (100 and above) are tested first so typeBullet is never indexed with them.
        if(lv >= 100 || GameplayController.instance.typeBullet[lv] == 2)
        {
            GameObject boom = Instantiate(PrefapList.instance.boomBulletPrefaps[0], body.position, Quaternion.identity);
            Boom boomScript = boom.GetComponent<Boom>();
            if (lv < 100)
            {
                // The blast scales with the bullet level; dame 100, lv 10 and no tower bonus give
                // 100 × 0.5 = 50.
                boomScript.defaultBoom((int)(this.dame * (0.4f + lv * 0.01f) * (1 + plusDameTower)), 1.5f);
            }
            else if(level < 60)
            {
                // Grows 0.01 a level (level 30 gives 0.7), reaching full damage at level 60.
                boomScript.defaultBoom((int)(this.dame * (0.4f + 0.01f * level) * (1 + plusDameTower)), 1.5f);
            }
            else
            {
                boomScript.defaultBoom((int)(this.dame * (1 + plusDameTower)), 1.5f);
            }
        }
        else if(GameplayController.instance.typeBullet[lv] == 1)
        {
            Enemy enemy = other.GetComponent<Enemy>();
            GameplayController.instance.damageEffect(new Vector3(positionChild.x, positionChild.y - 0.1f, -2), dame);
            enemy.changeBlood(dame);
            // lv 5 passes 0.55 and 3.5 to slowDown.
            enemy.slowDown(0.7f - lv * 0.03f, 3 + lv * 0.1f);
            GameObject bloodEffect = Instantiate(PrefapList.instance.bloodListPrefaps[0], new Vector3(positionChild.x, positionChild.y - 0.1f, -2), Quaternion.identity);
            // Parenting the effect to the enemy makes it follow the enemy.
            bloodEffect.transform.parent = other.transform;
        } else
        {
            Enemy enemy = other.GetComponent<Enemy>();
            GameplayController.instance.damageEffect(new Vector3(positionChild.x, positionChild.y - 0.1f, -2), dame);
            enemy.changeBlood(dame);
            GameObject bloodEffect = Instantiate(PrefapList.instance.bloodListPrefaps[0], new Vector3(positionChild.x, positionChild.y - 0.1f, -2), Quaternion.identity);
            bloodEffect.transform.parent = other.transform;
        }
        // A zero wait deactivates the bullet right after the hit.
        StartCoroutine(delayDestroy(0));
    }

    public void delayDestroy()
    {
        try
        {
            // Ground hits stay visible for three seconds before deactivation.
            StartCoroutine(delayDestroy(3));
        }
        catch (System.Exception e2)
        {
            
        }
    }

    private IEnumerator delayDestroy(float time)
    {
        try
        {
            boxCollider2D.enabled = false;
        }
        catch (System.Exception e)
        {

        }
        yield return new WaitForSeconds(time);
        try
        {
            // Ends any pending timer, such as the three-second ground delay, before deactivating.
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
        catch(System.Exception e1)
        {

        }
        
        yield return null;
    }

    private Vector2 calculatorVelocity(Vector2 position, Vector2 target, float speedEnemy)
    {
        // Target height of the arc's apex, scaled by horizontal gap: a target 15 units to the
        // right gives |15 + 2| / 17 = 1, the full bulletVy.
        float vy = StaticVar.bulletVy * (Mathf.Abs(target.x - position.x + 2) / 17);
        float dy = position.y - target.y;
        float t, t1, t2;

        // If the apex sits above the start, t1 is the upward speed needed to rise vy − dy and t2
        // is the time to reach the apex. t is the fall time from the apex down to the target.
        // Otherwise the bullet leaves flat and only falls dy.
        if (vy - dy > 0)
        {
            t1 = Mathf.Sqrt(Mathf.Abs(vy - dy) * 2 * StaticVar.bulletDownVelocity);
            t2 = Mathf.Abs(t1 / StaticVar.bulletDownVelocity);
            t = Mathf.Sqrt(Mathf.Abs(2 * vy / (Mathf.Abs(StaticVar.bulletDownVelocity))));
        }
        else
        {
            t1 = 0;
            t2 = 0;
            t = Mathf.Sqrt(Mathf.Abs(2 * dy / (Mathf.Abs(StaticVar.bulletDownVelocity))));
        }

        // Horizontal speed covers the gap in the flight time, less the distance the enemy closes.
        // With a gap of 10, speedEnemy 1 and a flight time of 2, this gives (10 − 2) / 2 = 4.
        float vx = (Mathf.Abs(target.x - position.x) - speedEnemy * (t2 + t)) / (t2 + t);

        // The returned y is t1, the launch vertical speed, not a time.
        return new Vector2(vx, t1);
    }

    public int Dame
    {
        get
        {
            return dame;
        }
        set
        {
            dame = value;
        }
    }
}
