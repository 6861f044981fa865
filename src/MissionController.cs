/*
 * Tracks daily missions and long-running group missions, keeping progress and claimed state in
 * PlayerPrefs and drawing them into a mission panel. Start loads the group mission table first,
 * then checkDate either rolls three distinct daily missions for a new day or restores today's
 * picks from the saved date key. Gameplay code reports progress through the event and setEvent
 * methods, which write a progress key and call loadMission to redraw every row and the badge on
 * missionButton. A claim button calls receiveDailyMission or receiveGroupMission, which records
 * the claim and hands the reward to receive and, for gift rewards, to gift.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; a second instance destroys its own GameObject.
    /// </summary>
    public static MissionController instance;
    public GameObject missionPanel;
    public GameObject receiveMissionPanel;
    public GameObject missionButton;
    /// <summary>
    /// JSON table of the 14 daily missions; position i in this array matches index i of
    /// keyDailyMission and keyProcessDailyMission. Count is the target, Type picks the reward
    /// branch in receive and the reward icon child, and Value is the amount passed to it.
    /// </summary>
    public static string dataDailyMission = "[{\"ID\":\"UseSkill3\",\"Count\":3,\"Type\":0,\"Value\":10000,\"Name\":\"Use skill 3 times\"},{\"ID\":\"UseSkillFire3\",\"Count\":3,\"Type\":0,\"Value\":15000,\"Name\":\"Use skill fire 3 times\"},{\"ID\":\"UseSkillIce3\",\"Count\":3,\"Type\":0,\"Value\":15000,\"Name\":\"Use skill ice 3 times\"},{\"ID\":\"Play3Time\",\"Count\":3,\"Type\":0,\"Value\":10000,\"Name\":\"Play 3 times\"},{\"ID\":\"UseSkip5\",\"Count\":5,\"Type\":0,\"Value\":15000,\"Name\":\"Use next wave 5 times\"},{\"ID\":\"UseSkip10\",\"Count\":10,\"Type\":0,\"Value\":30000,\"Name\":\"Use next wave 10 times\"},{\"ID\":\"BuyShop1Time\",\"Count\":1,\"Type\":0,\"Value\":30000,\"Name\":\"Buy 1 item in shop\"},{\"ID\":\"LevelUp1\",\"Count\":1,\"Type\":0,\"Value\":30000,\"Name\":\"Level up 1 time\"},{\"ID\":\"UseSpin3\",\"Count\":3,\"Type\":0,\"Value\":15000,\"Name\":\"Use spin 3 times\"},{\"ID\":\"3TimeWave30\",\"Count\":3,\"Type\":0,\"Value\":20000,\"Name\":\"Clear 30 wave 3 times\"},{\"ID\":\"3TimeWave50\",\"Count\":3,\"Type\":0,\"Value\":30000,\"Name\":\"Clear 50 wave 3 times\"},{\"ID\":\"1TimeWave30\",\"Count\":1,\"Type\":0,\"Value\":10000,\"Name\":\"Clear 30 wave 1 time\"},{\"ID\":\"1TimeWave50\",\"Count\":1,\"Type\":0,\"Value\":15000,\"Name\":\"Clear 50 wave 1 time\"},{\"ID\":\"1TimeWave70\",\"Count\":1,\"Type\":0,\"Value\":50000,\"Name\":\"Clear 70 wave 1 time\"}]";
    /// <summary>
    /// JSON table of the 13 group missions, each holding a Level array of Count, Type and Value
    /// steps; entry i lines up with index i of keyGroupMission and keyProcessGroupMission.
    /// </summary>
    public static string dataGroupMission = "[{\"ID\":\"LevelUp\",\"Level\":[{\"Type\":1,\"Count\":5,\"Value\":10},{\"Type\":1,\"Count\":6,\"Value\":10},{\"Type\":1,\"Count\":7,\"Value\":10},{\"Type\":1,\"Count\":8,\"Value\":10},{\"Type\":1,\"Count\":9,\"Value\":10},{\"Type\":1,\"Count\":10,\"Value\":10},{\"Type\":1,\"Count\":15,\"Value\":10},{\"Type\":1,\"Count\":20,\"Value\":10},{\"Type\":1,\"Count\":25,\"Value\":10},{\"Type\":1,\"Count\":30,\"Value\":10},{\"Type\":1,\"Count\":35,\"Value\":20},{\"Type\":1,\"Count\":40,\"Value\":20},{\"Type\":1,\"Count\":45,\"Value\":20},{\"Type\":1,\"Count\":50,\"Value\":20},{\"Type\":1,\"Count\":55,\"Value\":20},{\"Type\":1,\"Count\":60,\"Value\":20},{\"Type\":1,\"Count\":65,\"Value\":20},{\"Type\":1,\"Count\":70,\"Value\":20},{\"Type\":1,\"Count\":75,\"Value\":50},{\"Type\":1,\"Count\":80,\"Value\":50},{\"Type\":1,\"Count\":85,\"Value\":50},{\"Type\":1,\"Count\":90,\"Value\":50},{\"Type\":1,\"Count\":95,\"Value\":50},{\"Type\":1,\"Count\":100,\"Value\":50}],\"Name\":\"Level Up\"},{\"ID\":\"CompletePlay\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":20},{\"Type\":2,\"Count\":3,\"Value\":1},{\"Type\":2,\"Count\":10,\"Value\":1},{\"Type\":2,\"Count\":20,\"Value\":2},{\"Type\":2,\"Count\":30,\"Value\":2},{\"Type\":2,\"Count\":40,\"Value\":2},{\"Type\":2,\"Count\":50,\"Value\":3},{\"Type\":2,\"Count\":100,\"Value\":3},{\"Type\":2,\"Count\":150,\"Value\":3},{\"Type\":2,\"Count\":200,\"Value\":3}],\"Name\":\"Complete Play\"},{\"ID\":\"WinWave\",\"Level\":[{\"Type\":1,\"Count\":5,\"Value\":10},{\"Type\":2,\"Count\":10,\"Value\":1},{\"Type\":2,\"Count\":15,\"Value\":1},{\"Type\":2,\"Count\":20,\"Value\":1},{\"Type\":2,\"Count\":25,\"Value\":2},{\"Type\":2,\"Count\":30,\"Value\":2},{\"Type\":2,\"Count\":35,\"Value\":2},{\"Type\":2,\"Count\":40,\"Value\":2},{\"Type\":2,\"Count\":45,\"Value\":2},{\"Type\":2,\"Count\":50,\"Value\":2},{\"Type\":2,\"Count\":55,\"Value\":2},{\"Type\":2,\"Count\":60,\"Value\":3},{\"Type\":2,\"Count\":65,\"Value\":3},{\"Type\":2,\"Count\":70,\"Value\":3},{\"Type\":2,\"Count\":75,\"Value\":3},{\"Type\":2,\"Count\":80,\"Value\":3},{\"Type\":2,\"Count\":85,\"Value\":3},{\"Type\":2,\"Count\":90,\"Value\":3},{\"Type\":2,\"Count\":95,\"Value\":3},{\"Type\":2,\"Count\":100,\"Value\":3}],\"Name\":\"Clear Wave\"},{\"ID\":\"UseSkill\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":20},{\"Type\":2,\"Count\":3,\"Value\":1},{\"Type\":2,\"Count\":10,\"Value\":1},{\"Type\":2,\"Count\":30,\"Value\":1},{\"Type\":2,\"Count\":50,\"Value\":2},{\"Type\":2,\"Count\":100,\"Value\":2},{\"Type\":2,\"Count\":200,\"Value\":2},{\"Type\":2,\"Count\":500,\"Value\":3},{\"Type\":2,\"Count\":1000,\"Value\":3},{\"Type\":2,\"Count\":5000,\"Value\":3}],\"Name\":\"Use Skil\"},{\"ID\":\"MergeHero\",\"Level\":[{\"Type\":2,\"Count\":5,\"Value\":1},{\"Type\":2,\"Count\":6,\"Value\":1},{\"Type\":2,\"Count\":7,\"Value\":1},{\"Type\":2,\"Count\":8,\"Value\":1},{\"Type\":2,\"Count\":9,\"Value\":2},{\"Type\":2,\"Count\":10,\"Value\":2},{\"Type\":2,\"Count\":11,\"Value\":2},{\"Type\":2,\"Count\":12,\"Value\":2},{\"Type\":2,\"Count\":13,\"Value\":3},{\"Type\":2,\"Count\":14,\"Value\":3},{\"Type\":2,\"Count\":15,\"Value\":3}],\"Name\":\"Merge Hero\"},{\"ID\":\"UpgradeTower\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":10},{\"Type\":2,\"Count\":2,\"Value\":3}],\"Name\":\"Upgrade Tower\"},{\"ID\":\"Score\",\"Level\":[{\"Type\":1,\"Count\":10000,\"Value\":10},{\"Type\":2,\"Count\":50000,\"Value\":1},{\"Type\":2,\"Count\":100000,\"Value\":1},{\"Type\":2,\"Count\":200000,\"Value\":2},{\"Type\":2,\"Count\":300000,\"Value\":2},{\"Type\":2,\"Count\":400000,\"Value\":3},{\"Type\":2,\"Count\":500000,\"Value\":5}],\"Name\":\"Score\"},{\"ID\":\"KillEnemy\",\"Level\":[{\"Type\":1,\"Count\":50,\"Value\":10},{\"Type\":2,\"Count\":100,\"Value\":1},{\"Type\":2,\"Count\":500,\"Value\":1},{\"Type\":2,\"Count\":1000,\"Value\":2},{\"Type\":2,\"Count\":2000,\"Value\":2},{\"Type\":2,\"Count\":5000,\"Value\":2},{\"Type\":2,\"Count\":10000,\"Value\":2},{\"Type\":2,\"Count\":20000,\"Value\":3},{\"Type\":2,\"Count\":50000,\"Value\":3},{\"Type\":2,\"Count\":100000,\"Value\":3}],\"Name\":\"Kill Monster\"},{\"ID\":\"Share\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":10},{\"Type\":1,\"Count\":5,\"Value\":10},{\"Type\":1,\"Count\":10,\"Value\":10},{\"Type\":2,\"Count\":20,\"Value\":3},{\"Type\":2,\"Count\":30,\"Value\":3},{\"Type\":2,\"Count\":40,\"Value\":3},{\"Type\":2,\"Count\":50,\"Value\":3},{\"Type\":2,\"Count\":100,\"Value\":5},{\"Type\":2,\"Count\":500,\"Value\":5}],\"Name\":\"Share\"},{\"ID\":\"Inapp\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":200}],\"Name\":\"Purchase First Time\"},{\"ID\":\"BuyVip\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":200}],\"Name\":\"Buy VIP\"},{\"ID\":\"WatchAds\",\"Level\":[{\"Type\":1,\"Count\":10,\"Value\":20},{\"Type\":2,\"Count\":20,\"Value\":1},{\"Type\":2,\"Count\":50,\"Value\":1},{\"Type\":2,\"Count\":100,\"Value\":1},{\"Type\":2,\"Count\":500,\"Value\":2},{\"Type\":1,\"Count\":1000,\"Value\":100},{\"Type\":2,\"Count\":2000,\"Value\":2},{\"Type\":2,\"Count\":3000,\"Value\":3},{\"Type\":2,\"Count\":4000,\"Value\":3},{\"Type\":2,\"Count\":5000,\"Value\":3}],\"Name\":\"Watch Video\"},{\"ID\":\"BuyNoAds\",\"Level\":[{\"Type\":1,\"Count\":1,\"Value\":200}],\"Name\":\"Buy Remove Ads\"}]";

    /// <summary>
    /// PlayerPrefs key under which the day string and the three chosen daily indices are stored
    /// together.
    /// </summary>
    public string date = "DateMission";
    private string dateString = "";

    /// <summary>
    /// Indices into the daily tables for today's three missions; they stay -1 until checkDate fills
    /// them, so events before that match no mission.
    /// </summary>
    private int[] dailyInt = { -1, -1, -1 };

    /// <summary>
    /// Per-mission "received" keys: each holds the target that was claimed, or 0, so a row counts
    /// as claimed once this value reaches the mission's Count.
    /// </summary>
    public string[] keyDailyMission = { "UseSkill3", "UseSkillFire3", "UseSkillIce3", "Play3Time", "UseSkip5",
        "UseSkip10", "BuyShop1Time", "LevelUp1", "UseSpin3", "3TimeWave30", "3TimeWave50", "1TimeWave30", "1TimeWave50", "1TimeWave70" };
    /// <summary>
    /// Per-mission progress keys, added to by eventDailyMission and overwritten by
    /// setEventDailyMission.
    /// </summary>
    public string[] keyProcessDailyMission = { "UseSkill3Process", "UseSkillFire3Process", "UseSkillIce3Process", "Play3TimeProcess", "UseSkip5Process",
        "UseSkip10Process", "BuyShop1TimeProcess", "LevelUp1Process", "UseSpin3Process", "3TimeWave30Process", "3TimeWave50Process", "1TimeWave30Process",
        "1TimeWave50Process", "1TimeWave70Process" };

    /// <summary>
    /// Group "received" keys, used like keyDailyMission but never cleared on a new day.
    /// </summary>
    public string[] keyGroupMission = { "LevelUp", "CompletePlay", "WinWave", "UseSkill", "MergeHero", "UpgradeTower", "Score", "KillEnemy", "Share", "Inapp", "BuyVip", "WatchAds", "BuyNoAds" };
    public string[] keyProcessGroupMission = { "LevelUpProcess", "CompletePlayProcess", "WinWaveProcess", "UseSkillProcess", "MergeHeroProcess", "UpgradeTowerProcess", "ScoreProcess", "KillEnemyProcess", "ShareProcess", "InappProcess", "BuyVipProcess", "WatchAdsProcess", "BuyNoAdsProcess" };

    /// <summary>
    /// One entry per group mission, filled in Start from dataGroupMission; loadGroupMission and
    /// receiveGroupMission index it by row number.
    /// </summary>
    public List<List<GroupMission>> listGroupMission = new List<List<GroupMission>>();
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // init runs after Unity has applied any Inspector values to the public arrays, so the
        // lists written in code replace whatever was serialized.
        init();
        dateString = "";
        dailyInt = new int[] { -1, -1, -1 };
        // Emptied here so that loadDatalistGroupMission in Start is the only thing that fills it.
        listGroupMission = new List<List<GroupMission>>();
    }
    void Start()
    {
        // This must run before checkDate, since checkDate ends in loadMission, which indexes
        // listGroupMission for each group row.
        loadDatalistGroupMission();
        checkDate();
    }


    /// <summary>
    /// Reassigns the four key arrays with the same contents as their field initializers; the daily
    /// pair must keep 14 entries and the group pair 13, matching the JSON tables.
    /// </summary>
    public void init()
    {
        keyDailyMission = new string[] { "UseSkill3", "UseSkillFire3", "UseSkillIce3", "Play3Time", "UseSkip5", "UseSkip10", "BuyShop1Time", "LevelUp1", "UseSpin3", "3TimeWave30", "3TimeWave50", "1TimeWave30", "1TimeWave50", "1TimeWave70" };
        keyProcessDailyMission = new string[] { "UseSkill3Process", "UseSkillFire3Process", "UseSkillIce3Process", "Play3TimeProcess", "UseSkip5Process", "UseSkip10Process", "BuyShop1TimeProcess", "LevelUp1Process", "UseSpin3Process", "3TimeWave30Process", "3TimeWave50Process", "1TimeWave30Process", "1TimeWave50Process", "1TimeWave70Process" };
        keyGroupMission = new string[] { "LevelUp", "CompletePlay", "WinWave", "UseSkill", "MergeHero", "UpgradeTower", "Score", "KillEnemy", "Share", "Inapp", "BuyVip", "WatchAds", "BuyNoAds" };
        keyProcessGroupMission = new string[] { "LevelUpProcess", "CompletePlayProcess", "WinWaveProcess", "UseSkillProcess", "MergeHeroProcess", "UpgradeTowerProcess", "ScoreProcess", "KillEnemyProcess", "ShareProcess", "InappProcess", "BuyVipProcess", "WatchAdsProcess", "BuyNoAdsProcess" };
    }

    public void loadDatalistGroupMission()
    {
        // One GroupMission is built per progress key, so the list ends with 13 entries, in the
        // same order as the key arrays.
        for (int i = 0; i < keyProcessGroupMission.Length; i++)
        {
            listGroupMission.Add(new GroupMission().convertGroupMission(dataGroupMission, i));
        }
    }
    /// <summary>
    /// Decides whether a new day has begun by comparing today's date string with the first '_' part
    /// of the saved date key. Example: a saved value of the date followed by "_4_0_11" on the same
    /// day restores dailyInt to {4, 0, 11}. If getTime returns an empty string, nothing is loaded
    /// or seeded and loadMission is not called.
    /// </summary>
    public void checkDate()
    {
        dateString = getTime();
        if (dateString.Length > 0)
        {
            // The one-argument getKey call binds to the string overload because it needs no
            // default parameter filled in. An absent key returns "" and so also counts as a new
            // day.
            if (getKey(date).Length == 0 || dateString != getKey(date).Split('_')[0])
            {
                // Draws three distinct indices without replacement: each pick is removed before
                // the next draw, so the draw ranges over 14, then 13, then 12 candidates.
                List<int> DailyIntList = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };
                int rd1 = UnityEngine.Random.Range(0, DailyIntList.Count);

                dailyInt[0] = DailyIntList[rd1]; DailyIntList.RemoveAt(rd1);
                int rd2 = UnityEngine.Random.Range(0, DailyIntList.Count);
                dailyInt[1] = DailyIntList[rd2]; DailyIntList.RemoveAt(rd2);
                int rd3 = UnityEngine.Random.Range(0, DailyIntList.Count);
                dailyInt[2] = DailyIntList[rd3];

                // Stored as the date, then the three indices, all joined by '_'; the date format
                // uses ':' and never '_', so Split('_')[0] gives back exactly the date.
                setKey(dateString + "_" + dailyInt[0] + "_" + dailyInt[1] + "_" + dailyInt[2], date);

                // A new day wipes progress and claim keys for all 14 daily missions, not only the
                // previous three, and saves after each deletion.
                foreach (string s in keyProcessDailyMission)
                {
                    PlayerPrefs.DeleteKey(s);
                    save();
                }
                foreach (string s in keyDailyMission)
                {
                    PlayerPrefs.DeleteKey(s);
                    save();
                }

                // Only today's three missions get keys set back to 0; the other eleven stay absent
                // and read as 0 through getKey.
                setKey(0, keyDailyMission[dailyInt[0]]);
                setKey(0, keyDailyMission[dailyInt[1]]);
                setKey(0, keyDailyMission[dailyInt[2]]);

                setKey(0, keyProcessDailyMission[dailyInt[0]]);
                setKey(0, keyProcessDailyMission[dailyInt[1]]);
                setKey(0, keyProcessDailyMission[dailyInt[2]]);

                Debug.Log(getKey(date));
            }
            else
            {
                // Restores today's picks; this needs the stored value to have four '_' parts, with
                // integers in parts 1 to 3.
                dailyInt[0] = int.Parse(getKey(date).Split('_')[1]);
                dailyInt[1] = int.Parse(getKey(date).Split('_')[2]);
                dailyInt[2] = int.Parse(getKey(date).Split('_')[3]);
            }
            // Group keys are seeded with 0 only when missing, so group progress and claims carry
            // over across days.
            foreach (string s in keyProcessGroupMission)
            {
                if (!PlayerPrefs.HasKey(s))
                {
                    setKey(0, s);
                }
            }
            foreach (string s in keyGroupMission)
            {
                if (!PlayerPrefs.HasKey(s))
                {
                    setKey(0, s);
                }
            }
            loadMission();
        }

    }

    /// <summary>
    /// key is an index into the daily tables, and value is added to stored progress only when key
    /// is one of today's three picks; the panel is redrawn either way. Example: progress 1 plus
    /// value 1 stores 2.
    /// </summary>
    public void eventDailyMission(int key, int value)
    {
        if (key == dailyInt[0] || key == dailyInt[1] || key == dailyInt[2])
        {
            setKey(getKey(keyProcessDailyMission[key], 0) + value, keyProcessDailyMission[key]);
        }
        loadMission();
    }
    /// <summary>
    /// Overwrites progress instead of adding, under the same rule that only today's three picks are
    /// changed.
    /// </summary>
    public void setEventDailyMission(int key, int value)
    {
        if (key == dailyInt[0] || key == dailyInt[1] || key == dailyInt[2])
        {
            setKey(value, keyProcessDailyMission[key]);
        }
        loadMission();
    }
    /// <summary>
    /// Group progress is added to with no daily filter, since every group mission is always active.
    /// </summary>
    public void eventGroupMission(int key, int value)
    {
        setKey(getKey(keyProcessGroupMission[key], 0) + value, keyProcessGroupMission[key]);
        loadMission();
    }
    /// <summary>
    /// Overwrites group progress with value, for counters such as a best score or level that are
    /// set rather than summed.
    /// </summary>
    public void setEventGroupMission(int key, int value)
    {
        setKey(value, keyProcessGroupMission[key]);
        loadMission();
    }
    /// <summary>
    /// Child 0 of missionButton acts as a badge and is shown when at least one daily or group
    /// reward is ready to claim.
    /// </summary>
    public void loadMission()
    {
        bool dailyCanReceive = loadDailyMission();
        bool groupCanReceive = loadGroupMission();
        if (dailyCanReceive || groupCanReceive)
            missionButton.transform.GetChild(0).gameObject.SetActive(true);
        else missionButton.transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every daily row, then shows and fills only today's three, returning true if any of
    /// them is complete but not yet claimed. Row order under the panel must match the daily table
    /// order, because rows are picked by dailyInt index.
    /// </summary>
    public bool loadDailyMission()
    {
        bool canReceive = false;
        Transform dailyMission = missionPanel.transform.GetChild(3).GetChild(0);
        for (int i = 0; i < dailyMission.childCount; i++)
        {
            dailyMission.GetChild(i).gameObject.SetActive(false);
        }
        // Daily rows are shown only when the saved value at StaticVar.keySaveGame[23] is 4 or
        // more; otherwise child 1 of the daily section is shown in their place.
        if (getKey(StaticVar.keySaveGame[23], 0) >= 4)
        {
            missionPanel.transform.GetChild(3).GetChild(1).gameObject.SetActive(false);

            for (int i = 0; i < dailyInt.Length; i++)
            {
                Transform mission = dailyMission.GetChild(dailyInt[i]).GetChild(0);
                DailyMission dm = new DailyMission();
                dm = dm.convertDailyMission(dataDailyMission, dailyInt[i]);
                mission.GetChild(0).GetComponent<Text>().text = dm.name;

                int count = getKey(keyProcessDailyMission[dailyInt[i]], 0);

                // Fill is progress over target, for example 2 of 3 gives 0.667 and the label
                // "2/3"; progress above the target is not clamped here and shows as "4/3".
                mission.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1f * count / dm.count;
                mission.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = count + "/" + dm.count;

                mission.GetChild(2).GetChild(0).gameObject.SetActive(false);
                mission.GetChild(2).GetChild(1).gameObject.SetActive(false);
                mission.GetChild(2).GetChild(2).gameObject.SetActive(false);
                // Children 0 to 2 of the reward area are icons for reward types 0 to 2, so dm.type
                // must be one of these or GetChild throws.
                mission.GetChild(2).GetChild(dm.type).gameObject.SetActive(true);
                mission.GetChild(2).GetChild(dm.type).GetChild(0).GetChild(0).GetComponent<Text>().text = "x" + dm.value;
                // Child 3 is the disabled or "RECEIVED" state and child 4 is the claim button: a
                // row that is complete and unclaimed shows child 4, and a row that is claimed, or
                // not yet complete, shows child 3.
                if (count >= dm.count)
                {
                    mission.GetChild(2).GetChild(3).gameObject.SetActive(false);
                    mission.GetChild(2).GetChild(4).gameObject.SetActive(true);
                    // The claim key holds the target that was claimed, so a value of at least
                    // dm.count means this reward was already taken.
                    if (getKey(keyDailyMission[dailyInt[i]], 0) >= dm.count)
                    {
                        mission.GetChild(2).GetChild(4).GetChild(0).GetComponent<Text>().text = "RECEIVED";
                        mission.GetChild(2).GetChild(3).GetChild(0).GetComponent<Text>().text = "RECEIVED";
                        mission.GetChild(2).GetChild(3).gameObject.SetActive(true);
                        mission.GetChild(2).GetChild(4).gameObject.SetActive(false);
                    }
                    else
                    {
                        canReceive = true;
                    }

                }
                else
                {
                    mission.GetChild(2).GetChild(3).gameObject.SetActive(true);
                    mission.GetChild(2).GetChild(4).gameObject.SetActive(false);
                }
                missionPanel.transform.GetChild(3).GetChild(0).GetChild(dailyInt[i]).gameObject.SetActive(true);
            }
        }
        else
        {
            missionPanel.transform.GetChild(3).GetChild(1).gameObject.SetActive(true);
        }
        return canReceive;
    }

    /// <summary>
    /// Redraws every group row using the GroupMission built from listGroupMission[i], and returns
    /// true when any row is complete but unclaimed. The panel must have no more rows than
    /// listGroupMission has entries, 13 after loading, or indexing throws.
    /// </summary>
    public bool loadGroupMission()
    {
        bool canReceive = false;
        Transform groupMission = missionPanel.transform.GetChild(4).GetChild(0);
        for (int i = 0; i < groupMission.childCount; i++)
        {
            Transform mission = groupMission.GetChild(i).GetChild(0);
            GroupMission gm = new GroupMission();
            // Each redraw derives name, target, reward type and value from the stored entry, so
            // the target shown can differ from the one used last time.
            gm = gm.convertGroupMission(listGroupMission[i], i);
            mission.GetChild(0).GetComponent<Text>().text = gm.name;

            int count = getKey(keyProcessGroupMission[i], 0);
            mission.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1f * count / gm.count;
            mission.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = count + "/" + gm.count;

            mission.GetChild(2).GetChild(0).gameObject.SetActive(false);
            mission.GetChild(2).GetChild(1).gameObject.SetActive(false);
            mission.GetChild(2).GetChild(2).gameObject.SetActive(false);
            mission.GetChild(2).GetChild(gm.type).gameObject.SetActive(true);
            mission.GetChild(2).GetChild(gm.type).GetChild(0).GetChild(0).GetComponent<Text>().text = "x" + gm.value;
            if (count >= gm.count)
            {
                mission.GetChild(2).GetChild(3).gameObject.SetActive(false);
                mission.GetChild(2).GetChild(4).gameObject.SetActive(true);
                // The claim key stores the target that was claimed, so if a row's target rises
                // above that stored value, the row becomes claimable again once progress reaches
                // the new target.
                if (getKey(keyGroupMission[i], 0) >= gm.count)
                {
                    mission.GetChild(2).GetChild(4).GetChild(0).GetComponent<Text>().text = "RECEIVED";
                    mission.GetChild(2).GetChild(3).GetChild(0).GetComponent<Text>().text = "RECEIVED";
                    mission.GetChild(2).GetChild(3).gameObject.SetActive(true);
                    mission.GetChild(2).GetChild(4).gameObject.SetActive(false);
                }
                else
                {
                    canReceive = true;
                }
            }
            else
            {
                mission.GetChild(2).GetChild(3).gameObject.SetActive(true);
                mission.GetChild(2).GetChild(4).gameObject.SetActive(false);
            }

        }
        return canReceive;
    }

    /// <summary>
    /// The button's name must contain '_' followed by a 1-based mission number: "Mission_5" gives
    /// index 4. The reward is granted only if progress reaches the target and the stored claim is
    /// below it, and saving the target as the claim blocks a second claim.
    /// </summary>
    public void receiveDailyMission(GameObject g)
    {
        Debug.Log("receiveDailyMission  " + g.name);
        int index = int.Parse((g.name).Split('_')[1]) - 1;
        int count = getKey(keyProcessDailyMission[index], 0);
        int isReceive = getKey(keyDailyMission[index], 0);
        DailyMission dm = new DailyMission();
        dm = dm.convertDailyMission(dataDailyMission, index);
        if (count >= dm.count && isReceive < dm.count)
        {
            // The claim is written before the reward is granted, so the redraw in loadMission
            // already shows the row as received.
            setKey(dm.count, keyDailyMission[index]);
            receive(dm.type, dm.value);
            Debug.Log("RECEIVED  " + dm.name);
        }
        loadMission();
    }
    public void receiveGroupMission(GameObject g)
    {
        Debug.Log("receiveGroupMission  " + g.name);
        // The button name follows the same '_' and 1-based numbering as in receiveDailyMission,
        // here indexing the group tables.
        int index = int.Parse((g.name).Split('_')[1]) - 1;
        int count = getKey(keyProcessGroupMission[index], 0);
        int isReceive = getKey(keyGroupMission[index], 0);
        GroupMission gm = new GroupMission();
        gm = gm.convertGroupMission(listGroupMission[index], index);
        if (count >= gm.count && isReceive < gm.count)
        {
            // Storing this level's target as the claim is what later rows compare against to
            // decide whether a higher target is claimable.
            setKey(gm.count, keyGroupMission[index]);
            receive(gm.type, gm.value);
            Debug.Log("RECEIVED  " + gm.name);
        }
        loadMission();
    }

    /// <summary>
    /// Hides every item in the reward popup, then shows the items for reward type i: 0 passes value
    /// to SaveGame.instance.changeExp and shows child 7, 1 passes it to
    /// SaveGame.instance.setDiamond and shows child 8, and 2 draws value gifts. The popup is then
    /// opened with a sound and a scale animation. Any other type grants nothing but still opens an
    /// empty popup.
    /// </summary>
    public void receive(int i, int value)
    {

        Transform receiveMission = receiveMissionPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        for (int _i = 0; _i < receiveMission.childCount; _i++)
        {
            receiveMission.GetChild(_i).gameObject.SetActive(false);
        }

        if (i == 0)
        {
            SaveGame.instance.changeExp(value);
            receiveMission.GetChild(7).GetChild(2).GetChild(0).GetComponent<Text>().text = "x" + value;
            receiveMission.GetChild(7).gameObject.SetActive(true);
        }
        else if (i == 1)
        {
            SaveGame.instance.setDiamond(value);
            receiveMission.GetChild(8).GetChild(2).GetChild(0).GetComponent<Text>().text = "x" + value;
            receiveMission.GetChild(8).gameObject.SetActive(true);
        }
        else if (i == 2)
        {
            gift(value);
        }
        receiveMissionPanel.SetActive(true);
        SoundController.instance.turnOnMusic(1);
        UIController.instance.popupScale(receiveMissionPanel.transform.GetChild(0).gameObject, new Vector2(0, 1f), 0.7f);

    }
    /// <summary>
    /// Grants k different gift items out of seven, drawing without replacement, so k must be at
    /// most 7. Beyond that the list empties and the modulo by its zero count throws. Popup children
    /// 0 to 6 are the seven gift items, matched by the drawn item number.
    /// </summary>
    public void gift(int k)
    {
        List<int> randomList = new List<int> { 0, 1, 2, 3, 4, 5, 6 };
        Transform receiveMission_gift = receiveMissionPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        for (int i = 0; i < k; i++)
        {
            // Example: with seven items left, a roll of 523 gives 523 % 7 = 5, which grants item 5
            // and removes it, leaving six items for the next draw.
            int index = Random.Range(0, 1000) % randomList.Count;

            switch (randomList[index])
            {
                case 0:

                    // Items 0, 5 and 6 add 1 to their save key, and items 1 to 4 add 30, matching
                    // the "+1" and "+30s" labels.
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[11], 0) + 1, StaticVar.keySaveGame[11]);
                    UIController.instance.setTicket();
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+1";
                    break;
                case 1:
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[14], 0) + 30, StaticVar.keySaveGame[14]);
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+30s";
                    break;
                case 2:
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[12], 0) + 30, StaticVar.keySaveGame[12]);
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+30s";
                    break;
                case 3:
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[15], 0) + 30, StaticVar.keySaveGame[15]);
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+30s";
                    break;
                case 4:
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[16], 0) + 30, StaticVar.keySaveGame[16]);
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+30s";
                    break;
                case 5:
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0) + 1, StaticVar.keySaveGame[18]);
                    // Both skill counters are passed together after either one changes, so the
                    // display is refreshed with the pair as stored.
                    UIController.instance.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0),
                                                 SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+1";
                    break;
                case 6:
                    SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0) + 1, StaticVar.keySaveGame[19]);
                    UIController.instance.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0),
                                                 SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
                    receiveMission_gift.GetChild(randomList[index]).GetChild(2).GetChild(0).GetComponent<Text>().text = "+1";
                    break;
            }
            receiveMission_gift.GetChild(randomList[index]).gameObject.SetActive(true);
            // Removing by list position, not by item number, keeps the remaining items drawable
            // without repeats.
            randomList.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns the local date as day, month and year separated by ':', or an empty string if
    /// formatting throws; checkDate treats an empty result as "skip all loading".
    /// </summary>
    public string getTime()
    {
        try
        {
            System.DateTime dateTime = System.DateTime.Now;
            string format = "dd:MM:yyyy";
            string dateTimeString = dateTime.ToString(format);
            return dateTimeString;
        }
        catch 
        {
            return "";
        }
    }

    /// <summary>
    /// Every write calls PlayerPrefs.Save at once, so each progress event is flushed to storage
    /// right away.
    /// </summary>
    public bool setKey(string value, string key)
    {
        PlayerPrefs.SetString(key, value);
        save();
        return true;
    }

    public bool setKey(int value, string key)
    {
        PlayerPrefs.SetInt(key, value);
        save();
        return true;
    }

    /// <summary>
    /// Reads a string value, returning "" when the key is absent so callers can test Length instead
    /// of null.
    /// </summary>
    public string getKey(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Returns 0 for an absent key; the second parameter is never read, so the fallback is always
    /// 0.
    /// </summary>
    public int getKey(string key, int i = 0)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        else return 0;
    }

    public void save()
    {
        PlayerPrefs.Save();
    }
}
