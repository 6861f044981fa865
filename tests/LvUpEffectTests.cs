/*
 * These tests check the level-up effect. setSkins shows the effect's skeleton with a skin while
 * the card stays hidden, and setActiveFalse then shows the card at its slot under listCardSlot and
 * returns the skeleton to the default skin, hidden.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

public class LvUpEffectTests : GameTest
{
    GameObject skeleton
    {
        get { return scene.effect.gameObject.transform.GetChild(0).gameObject; }
    }

    Vector2 slot(int name)
    {
        return GameplayController.instance.listCardSlot.GetChild(name).position;
    }

    [Fact]
    public void levelUpShowsTheNewCardAtItsSlot()
    {
        scene.effect.setSkins(2, 5);
        Card card = scene.effect.g.GetComponent<Card>();
        Assert.True(skeleton.activeSelf);
        // With setSkins(2, 5) the skin is skin_3, and the card later ends with level 2 and name 5
        // at slot 5.
        Assert.Equal("skin_3", skeleton.GetComponent<SkeletonRenderer>().skeleton.Skin);
        Assert.False(card.gameObject.activeSelf);
        scene.effect.setActiveFalse();
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal(5, card.name);
        Assert.Equal(2, card.level);
        Assert.Equal(slot(5), (Vector2)card.transform.position);
        Assert.Equal("default", skeleton.GetComponent<SkeletonRenderer>().skeleton.Skin);
        Assert.False(skeleton.activeSelf);
    }

    [Fact]
    public void movedCardGoesBackToItsSlot()
    {
        scene.effect.setSkins(0, 1);
        GameObject card = scene.effect.g;
        scene.effect.setActiveFalse();
        // A frame runs between showing the card and moving it; resetPosition must then bring it
        // from (3, 3) back to slot 1.
        Engine.frame();
        card.transform.position = new Vector3(3, 3, 0);
        card.GetComponent<Card>().resetPosition();
        Assert.Equal(slot(1), (Vector2)card.transform.position);
    }
}
