/*
 * Stores integer values in PlayerPrefs under the names in StaticVar.keySaveGame, and every write
 * is saved at once. A key that was never set reads as 0.
 */
using UnityEngine;

public class SaveGame : MonoBehaviour
{
    public static SaveGame instance;

    private void Awake()
    {
        instance = this;
    }

    public int getKey(string key, int i = 0)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        else return 0;
    }

    public bool setKey(int value, string key)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        return true;
    }

    public void changeExp(int change)
    {
        setKey(getKey(StaticVar.keySaveGame[1], 0) + change, StaticVar.keySaveGame[1]);
    }

    /// <summary>
    /// Keeps the balance and returns false when the change would take it below 0.
    /// </summary>
    public bool setDiamond(int change)
    {
        // Example: with a balance of 30, a change of -50 gives -20, so nothing is written and
        // false is returned. A change of -30 writes 0.
        int diamond = getKey(StaticVar.keySaveGame[0], 0) + change;
        if (diamond < 0)
        {
            return false;
        }
        return setKey(diamond, StaticVar.keySaveGame[0]);
    }

    public bool checkDiamond(int cost)
    {
        return getKey(StaticVar.keySaveGame[0], 0) >= cost;
    }
}
