/*
 * Holds shared game settings behind a static instance set in Awake; heroes read its attack speed,
 * bullet types, enemy layer mask and bullet pools from it. It also spawns damage numbers that are
 * removed after one second, creates hidden cards at their slots, reports a finished video to the
 * mission controller and sends the two saved skill values to the UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameplayController : MonoBehaviour
{
    public static GameplayController instance;
    public float plusDameTower = 0;
    public Level level = new Level();
    /// <summary>
    /// Bullet of each hero level 0 to 14: 0 plain, 1 slows, 2 explodes.
    /// </summary>
    public int[] typeBullet = { 0, 0, 1, 0, 2, 1, 0, 2, 1, 2, 0, 1, 2, 1, 2 };
    public float speedAttack = 1;
    public float plusSpeedTower = 0;
    public bool play = true;
    /// <summary>
    /// This bit mask selects layer 8 only (value 256) and filters the heroes' circle casts.
    /// </summary>
    public int layerEnemy = 1 << 8;
    /// <summary>
    /// Bullet pools: child 0 to 14 one per level, 15 shared by VIP levels.
    /// </summary>
    public Transform listBulletTranform;
    public GameObject damageTextPrefap;
    public GameObject cardPrefap;
    /// <summary>
    /// Card slots; card name n sits at child n.
    /// </summary>
    public Transform listCardSlot;

    private void Awake()
    {
        instance = this;
    }

    public void damageEffect(Vector3 position, int dame)
    {
        GameObject g = Instantiate(damageTextPrefap, position, Quaternion.identity);
        g.GetComponent<Text>().text = "" + dame;
        StartCoroutine(delayDestroy(g, 1));
    }

    IEnumerator delayDestroy(GameObject g, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(g);
    }

    public GameObject addCard(int lv, int name)
    {
        // name is both the slot's child index and the card's name, so it must be below the slot
        // count.
        Vector2 position = listCardSlot.GetChild(name).position;
        GameObject g = Instantiate(cardPrefap, position, Quaternion.identity);
        g.GetComponent<Card>().defaultCard("" + name, position, lv);
        // The card is returned inactive, so the caller decides when to show it.
        g.SetActive(false);
        return g;
    }

    public void watchVideoFinish()
    {
        MissionController.instance.eventGroupMission(11, 1);
    }

    public void setTopCenter()
    {
        UIController.instance.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0), SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
    }
}
