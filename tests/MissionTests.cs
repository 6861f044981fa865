/*
 * These tests drive MissionController through daily and group missions and check the saved rewards
 * and panel state. picks reads the string saved under the day's key, whose fields after the first
 * underscore are the missions chosen for the day. level4 saves 4 under key 23 and reloads, so the
 * daily rows show; below that a notice shows instead. The helpers reach rows, texts and buttons by
 * child index, so they depend on the panel's layout.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : GameTest
{
    MissionController missions
    {
        get { return MissionController.instance; }
    }

    int[] picks()
    {
        // The saved value starts with getTime() and an underscore, so Skip(1) drops the time and
        // keeps only the mission numbers.
        return missions.getKey(missions.date).Split('_').Skip(1).Select(int.Parse).ToArray();
    }

    Transform dailyRow(int mission)
    {
        return missions.missionPanel.transform.GetChild(3).GetChild(0).GetChild(mission);
    }

    Text status(Transform row)
    {
        return row.GetChild(0).GetChild(2).GetChild(3).GetChild(0).GetComponent<Text>();
    }

    DailyMission daily(int mission)
    {
        // Gives the mission's data: count is the progress needed and value the amount paid into
        // key 1.
        return new DailyMission().convertDailyMission(MissionController.dataDailyMission, mission);
    }

    void level4()
    {
        SaveGame.instance.setKey(4, StaticVar.keySaveGame[23]);
        missions.loadMission();
    }

    [Fact]
    public void finishedDailyMissionPaysOnce()
    {
        level4();
        int mission = picks()[0];
        missions.eventDailyMission(mission, daily(mission).count);
        Assert.True(Scene.button(true, mission + 1).activeSelf);
        Assert.True(missions.missionButton.transform.GetChild(0).gameObject.activeSelf);
        missions.receiveDailyMission(Scene.button(true, mission + 1));
        // The second claim must pay nothing, so key 1 holds value only once and the row reads
        // RECEIVED.
        missions.receiveDailyMission(Scene.button(true, mission + 1));
        Assert.Equal(daily(mission).value, saved(1));
        Assert.Equal("RECEIVED", status(dailyRow(mission)).text);
        Assert.False(missions.missionButton.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void sameDayKeepsThePicksAndAnotherDayPicksAgain()
    {
        level4();
        int[] today = picks();
        Assert.Equal(3, today.Distinct().Count());
        missions.eventDailyMission(today[0], 1);
        // Rebuilding on the same day keeps the three picks and the progress of 1.
        Scene.build();
        Assert.Equal(today, picks());
        Assert.Equal(1, missions.getKey(missions.keyProcessDailyMission[today[0]], 0));
        Assert.All(today, m => Assert.True(dailyRow(m).gameObject.activeSelf));

        // Putting a past day in front of the same picks makes the next build pick again, with
        // today's time in front and the progress back at 0.
        missions.setKey("01:01:2000_" + string.Join("_", today), missions.date);
        Scene.build();
        Assert.StartsWith(missions.getTime() + "_", missions.getKey(missions.date));
        Assert.Equal(0, missions.getKey(missions.keyProcessDailyMission[today[0]], 0));
    }

    [Fact]
    public void progressOfMissionNotPickedTodayIsIgnored()
    {
        // Without level4, the first of missions 0 to 13 that was not picked gets progress 5, and
        // no progress key may be written for it.
        int other = Enumerable.Range(0, 14).First(m => !picks().Contains(m));
        missions.eventDailyMission(other, 5);
        Assert.False(PlayerPrefs.HasKey(missions.keyProcessDailyMission[other]));
    }

    [Fact]
    public void unfinishedDailyMissionPaysNothing()
    {
        level4();
        int mission = picks()[1];
        // Progress one short of count leaves the claim unpaid and its button hidden.
        missions.setEventDailyMission(mission, daily(mission).count - 1);
        missions.receiveDailyMission(Scene.button(true, mission + 1));
        Assert.Equal(0, saved(1));
        Assert.False(Scene.button(true, mission + 1).activeSelf);
    }

    [Fact]
    public void belowLevel4TheNoticeShows()
    {
        Assert.True(missions.missionPanel.transform.GetChild(3).GetChild(1).gameObject.activeSelf);
        Assert.DoesNotContain(picks(), m => dailyRow(m).gameObject.activeSelf);
    }

    [Fact]
    public void groupMissionPaysAndMovesOn()
    {
        missions.eventGroupMission(1, 1);
        missions.receiveGroupMission(Scene.button(false, 2));
        // Group 1 with progress 1, claimed through button 2, pays 20 into key 0 and its row then
        // reads 1/3.
        Assert.Equal(20, saved(0));
        Transform row = missions.missionPanel.transform.GetChild(4).GetChild(0).GetChild(1).GetChild(0);
        Assert.Equal("1/3", row.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.False(Scene.button(false, 2).activeSelf);
    }

    [Fact]
    public void boosterRewardGivesThatManyDifferentBoosters()
    {
        // Saved keys of the boosters, in the order of the reward panel's items.
        int[] boosters = { 11, 14, 12, 15, 16, 18, 19 };
        missions.eventGroupMission(5, 2);
        missions.receiveGroupMission(Scene.button(false, 6));
        missions.receiveGroupMission(Scene.button(false, 6));
        Transform items = missions.receiveMissionPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0);
        int[] shown = Enumerable.Range(0, 9).Where(i => items.GetChild(i).gameObject.activeSelf).ToArray();
        // Three items show, each one's key holds more than 0, and exactly three of the seven keys
        // do, so the second claim added no boosters.
        Assert.Equal(3, shown.Length);
        Assert.All(shown, i => Assert.True(saved(boosters[i]) > 0));
        Assert.Equal(3, boosters.Count(k => saved(k) > 0));
    }

    [Fact]
    public void claimedGroupLevelPaysNothingAgain()
    {
        missions.eventGroupMission(9, 1);
        missions.receiveGroupMission(Scene.button(false, 10));
        missions.receiveGroupMission(Scene.button(false, 10));
        // Group 9 pays 200 once; the second claim adds nothing.
        Assert.Equal(200, saved(0));
    }
}
