/*
 * Shows a Spine level-up effect: setSkins reveals the skeleton with a level-based skin and gets a
 * card from GameplayController, and setActiveFalse activates that card, resets the state and hides
 * the skeleton.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class LvUpEffect : MonoBehaviour
{
    public SkeletonRenderer skeletonAnimator;
    public int name;
    public int lv;
    public GameObject g;
    public Transform transform;
    private void Start()
    {
        lv = 0;
        name = 0;
        g = null;
        transform = gameObject.transform;
        skeletonAnimator = transform.GetChild(0).GetComponent<SkeletonRenderer>();
    }

    public void setSkins(int lv, int name)
    {
        this.lv = lv;
        this.name = name;
        transform.GetChild(0).gameObject.SetActive(true);
        // Example: lv 0 selects "skin_1".
        skeletonAnimator.skeleton.SetSkin("skin_" + (lv + 1));
        g = GameplayController.instance.addCard(lv, name);
    }
    public void destroy()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Must follow setSkins, because g is null until then.
    /// </summary>
    public void setActiveFalse()
    {
        g.SetActive(true);
        g = null;
        lv = 0;
        name = 0;
        skeletonAnimator.skeleton.SetSkin("default");
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
