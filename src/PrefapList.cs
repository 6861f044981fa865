/*
 * Holds the prefab arrays that Scene.build fills, and publishes the latest awoken instance in
 * Awake.
 */
using UnityEngine;

public class PrefapList : MonoBehaviour
{
    public static PrefapList instance;
    public GameObject[] boomBulletPrefaps;
    public GameObject[] bloodListPrefaps;
    public GameObject[] bulletListPrefaps;
    public GameObject[] bulletVipListPrefaps;

    private void Awake()
    {
        instance = this;
    }
}
