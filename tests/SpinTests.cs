/*
 * These tests check how the spin wheel is paid for and what it pays out. Argument 1 spends a
 * ticket saved under key 11, 2 spends costTicket diamonds, and 0 counts toward WatchAdsProcess.
 * Missing payment opens a shop instead of turning the wheel, and a tap while it turns is ignored.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpinTests : GameTest
{
    // Prize i of the wheel: the saved key it pays into and how much.
    static readonly (int key, int amount)[] prizes = { (0, 20), (18, 1), (15, 60), (14, 60), (19, 1), (16, 60) };

    Transform prizeItems
    {
        get { return scene.spin.spinReward.transform.GetChild(0).GetChild(0).GetChild(1); }
    }

    [Fact]
    public void ticketSpinPaysOnePrize()
    {
        SaveGame.instance.setKey(1, StaticVar.keySaveGame[11]);
        scene.spin.spin(1);
        Assert.Equal(0, saved(11));
        Assert.Equal("0", UIController.instance.ticketText.text);
        Engine.run(10);
        // Exactly one of the six prize items is active after 10. Its key holds its amount, and
        // since the six keys differ, the sum over all of them matching that amount shows nothing
        // else was paid.
        int prize = Enumerable.Range(0, 6).Single(i => prizeItems.GetChild(i).gameObject.activeSelf);
        Assert.True(scene.spin.spinReward.activeSelf);
        Assert.Equal(prizes[prize].amount, saved(prizes[prize].key));
        Assert.Equal(prizes[prize].amount, prizes.Sum(p => saved(p.key)));
        Assert.False(scene.spin.roll.Cast<Transform>().Any(cell => cell.GetChild(0).gameObject.activeSelf));
    }

    [Fact]
    public void noTicketOpensTheItemShop()
    {
        scene.spin.spin(1);
        Assert.True(UIController.instance.shopItemPanel.activeSelf);
        // With no ticket, the item shop opens and the first roll cell's marker stays hidden, so
        // the wheel does not turn.
        Assert.False(scene.spin.roll.GetChild(0).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void tooFewDiamondsOpenTheDiamondShop()
    {
        SaveGame.instance.setDiamond(StaticVar.costTicket - 1);
        scene.spin.spin(2);
        Assert.True(UIController.instance.shopDiamondPanel.activeSelf);
        // One diamond short: the diamond shop opens and the balance stays at costTicket - 1.
        Assert.Equal(StaticVar.costTicket - 1, saved(0));
        Assert.False(scene.spin.roll.GetChild(0).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void gemSpinPaysItsCost()
    {
        SaveGame.instance.setDiamond(StaticVar.costTicket);
        scene.spin.spin(2);
        Assert.Equal(0, saved(0));
        Assert.False(UIController.instance.shopDiamondPanel.activeSelf);
    }

    [Fact]
    public void tapWhileTurningIsIgnored()
    {
        SaveGame.instance.setKey(2, StaticVar.keySaveGame[11]);
        scene.spin.spin(1);
        Engine.run(1);
        // A second tap 1 into the turn is ignored, so only one of the two tickets is spent.
        scene.spin.spin(1);
        Assert.Equal(1, saved(11));
    }

    [Fact]
    public void adSpinCountsWatchAds()
    {
        scene.spin.spin(0);
        Assert.Equal(1, MissionController.instance.getKey("WatchAdsProcess", 0));
        Engine.run(10);
        Assert.True(scene.spin.spinReward.activeSelf);
    }
}
