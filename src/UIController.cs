/*
 * Writes the ticket and skill counts into the HUD texts, opens the two shop panels, and grows a
 * panel from a given scale to full size with a coroutine. Awake publishes the instance that other
 * scripts and Program.screen read.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public static UIController instance;
    public Text ticketText;
    public Text skillFireText;
    public Text skillIceText;
    public GameObject shopItemPanel;
    public GameObject shopDiamondPanel;

    private void Awake()
    {
        instance = this;
    }

    public void setTicket()
    {
        ticketText.text = "" + SaveGame.instance.getKey(StaticVar.keySaveGame[11], 0);
    }

    public void setSkill(int fire, int ice)
    {
        skillFireText.text = "" + fire;
        skillIceText.text = "" + ice;
    }

    public void openShopItem(string item)
    {
        shopItemPanel.SetActive(true);
    }

    public void openShopDiamond()
    {
        shopDiamondPanel.SetActive(true);
    }

    /// <summary>
    /// Grows the panel from scale from to full over time seconds.
    /// </summary>
    public void popupScale(GameObject g, Vector2 from, float time = 0.3f)
    {
        StartCoroutine(scale(g.transform, from, time));
    }

    IEnumerator scale(Transform t, Vector2 from, float time)
    {
        for (float f = 0; f < time; f += Time.deltaTime)
        {
            // Each axis moves linearly toward 1. With from = (0.5, 0.5), time = 0.3 and f = 0.15
            // after several 0.02-second frames, the scale is 0.5 + 0.5 * 0.15 / 0.3 = 0.75.
            t.localScale = new Vector3(from.x + (1 - from.x) * f / time, from.y + (1 - from.y) * f / time, 1);
            yield return null;
        }
        // The loop exits before f reaches time, so this line sets the exact final size.
        t.localScale = new Vector3(1, 1, 1);
    }
}
