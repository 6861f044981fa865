/*
 * Implements a unit that, once loadHero gives it stats and a position, fires on a repeating timer.
 * delayShoot waits an interval scaled by global speed values, then shoot picks a random enemy in
 * range, triggers the "Attack" animation and stores that enemy as target. setBullet then launches
 * a pooled or newly made bullet at that target and clears it. Levels below 100 have a limited shot
 * count shown as a fill bar, and the object is destroyed when the count runs out. Levels of 100
 * and above use one shared pool and have no shot limit. HeroData holds the same stats without
 * scene references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Hero : MonoBehaviour
{
    string iD;
    int level;
    int lifeTime;
    int dame;
    float speedAttack;
    bool attack;
    float distance;
    Animator anim;
    /// <summary>
    /// Shots remaining: loadHero sets it to lifeTime, and setBullet lowers it by one per bullet.
    /// </summary>
    int time ;
    GameObject target;
    Transform transform;

    #region load hero
    public int Level { get => level; set => level = value; }
    public string ID { get => iD; set => iD = value; }
    public int LifeTime { get => lifeTime; set => lifeTime = value; }
    public int Dame { get => dame; set => dame = value; }
    public float SpeedAttack { get => speedAttack; set => speedAttack = value; }
    public float Distance { get => distance; set => distance = value; }
    public int Time { get => time; set => time = value; }
    #endregion

    #region unity



    /// <summary>
    /// Caches the Animator and Transform so that loadHero and setBullet can use them later.
    /// </summary>
    private void Awake()
    {
        anim = GetComponent<Animator>();
        transform = gameObject.transform;
        attack = false;
        target = null;
    }
    // Start is called before the first frame update
    void Start()
    {

    }
    #endregion
    #region load unlock
    public void loadHero(string iD, int level, int lifeTime, int dame, float speedAttack, Vector2 position, float distance)
    {
        this.iD = iD;
        this.level = level;
        this.lifeTime = lifeTime;
        this.time = lifeTime;
        this.dame = dame;
        this.speedAttack = speedAttack;
        transform.position = position;
        this.distance = distance;
        setBulletType();
        attack = true;
        if (level < 100)
        {
            // Here time equals lifeTime, so the bar starts full at 1.0.
            transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = ((time * 1.0f) / lifeTime);
        }
        StartCoroutine(delayShoot());
    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Exactly one of three marker children is left active, chosen by typeBullet[level]: 2 picks
    /// index 2, 1 picks index 1, and any other value picks index 0. Levels of 100 and above keep
    /// their markers unchanged.
    /// </summary>
    void setBulletType()
    {
        if (level < 100)
        {
            transform.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(false);
            transform.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(false);
            transform.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(false);
            if (GameplayController.instance.typeBullet[level] == 2)
            {
                transform.GetChild(0).GetChild(1).GetChild(2).gameObject.SetActive(true);
            }
            else if (GameplayController.instance.typeBullet[level] == 1)
            {
                transform.GetChild(0).GetChild(1).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true);
            }
        }
    }
    IEnumerator delayShoot()
    {
        // Example: speedAttack 2, global speed 1 and tower bonus 0.5 give 1 / (2 × 1.5), about
        // 0.33 seconds between shots.
        yield return new WaitForSeconds(1 / (speedAttack * (GameplayController.instance.speedAttack + GameplayController.instance.plusSpeedTower)));
        // While play is false, the shot is skipped but the loop keeps running.
        if (GameplayController.instance.play == true)
        {
            shoot();
        }

        // The coroutine restarts itself instead of looping, so it runs until the object is
        // destroyed or its coroutines are stopped.
        StartCoroutine(delayShoot());
    }
    #endregion
    void shoot()
    {
        // A cast of zero length in a zero direction returns every enemy-layer collider that
        // overlaps a circle of radius distance.
        RaycastHit2D[] r = Physics2D.CircleCastAll(transform.position, distance, new Vector2(0, 0), 0,
            GameplayController.instance.layerEnemy);
        if (r.Length > 0)
        {
            // Only one random hit is tested; if it is not tagged "Enemy", this cycle fires
            // nothing.
            RaycastHit2D hit = r[Random.Range(0, r.Length)];
            if (hit.collider.tag == "Enemy")

            {
                anim.SetTrigger("Attack");
                // shoot only records the target; the bullet is created later in setBullet.
                target = hit.collider.gameObject;
            }
        }
    }
    public void setBullet()
    {
        if (target != null)
        {
            GameObject g = null;
            if (level < 100)
            {
                // Each normal level has its own pool, the child at index level.
                Transform listBullet = GameplayController.instance.listBulletTranform.GetChild(level);
                for (int i = 0; i < listBullet.childCount; i++)
                {
                    if (listBullet.GetChild(i).gameObject.activeSelf == false)
                    {
                        listBullet.GetChild(i).gameObject.SetActive(true);
                        g = listBullet.GetChild(i).gameObject;
                        break;
                    }
                }
                if (g == null)
                {
                    // When no inactive bullet is free, a new one is made at the muzzle child
                    // (index 1) and added to the pool.
                    g = Instantiate(PrefapList.instance.bulletListPrefaps[level], transform.GetChild(1).position,
                    Quaternion.identity);
                    g.transform.parent = listBullet;
                }
            }
            else
            {
                // All VIP levels share pool child 15; each reuses and instantiates only its own
                // prefab at index level - 100.
                Transform listBullet = GameplayController.instance.listBulletTranform.GetChild(15);
                // Unity names instances "<prefab>(Clone)", so matching by name reuses only bullets
                // of this VIP prefab.
                string cloneName = PrefapList.instance.bulletVipListPrefaps[level - 100].name + "(Clone)";
                for (int i = 0; i < listBullet.childCount; i++)
                {
                    if (listBullet.GetChild(i).gameObject.activeSelf == false && listBullet.GetChild(i).gameObject.name == cloneName)
                    {
                        listBullet.GetChild(i).gameObject.SetActive(true);
                        g = listBullet.GetChild(i).gameObject;
                        break;
                    }
                }
                if (g == null)
                {
                    g = Instantiate(PrefapList.instance.bulletVipListPrefaps[level - 100], transform.GetChild(1).position,
                      Quaternion.identity);
                    g.transform.parent = listBullet;
                }
            }
            g.SetActive(true);

            Bullet bu = g.GetComponent<Bullet>();
            Enemy en = target.GetComponent<Enemy>();
            // The enemy's effective speed is passed as a non-negative value.
            bu.BulletShoot(transform.GetChild(1).position, target.transform.position, Mathf.Abs(en.Speed * en.CoefficientSpeed), dame, level);

            // Example: with lifeTime 5, the first bullet leaves time 4 and the fill at 0.8; the
            // fifth bullet brings it to 0 and destroys the object.
            time--;
            if (level < 100)
            {
                if (time > 0)
                {
                    transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = ((time * 1.0f) / lifeTime);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            SoundController.instance.turnOnMusic(0);
            // Clearing target means a repeat call before the next shoot does nothing.
            target = null;
        }
    }

}

#region data
/// <summary>
/// Serializable copy of Hero's stats, without the timer, target or animator.
/// </summary>
[System.Serializable]
public class HeroData
{
    string iD;
    int level;
    int lifeTime;
    int dame;
    float speedAttack;
    float distance;

    public int Level { get => level; set => level = value; }
    public string ID { get => iD; set => iD = value; }
    public int LifeTime { get => lifeTime; set => lifeTime = value; }
    public int Dame { get => dame; set => dame = value; }
    public float SpeedAttack { get => speedAttack; set => speedAttack = value; }
    public float Distance { get => distance; set => distance = value; }

    public HeroData(string iD, int level, int lifeTime, int dame, float speedAttack, Vector2 position, float distance)
    {
        this.iD = iD;
        this.level = level;
        this.lifeTime = lifeTime;
        this.dame = dame;
        this.speedAttack = speedAttack;
        this.distance = distance;
    }

    /// <summary>
    /// Leaves every field at its default value.
    /// </summary>
    public HeroData()
    {
    }
}
#endregion
