/*
 * These tests place enemies and a hero in a freshly built scene, run the engine for a span, then
 * check the enemies' blood and CoefficientSpeed, the hero's Time, and the state of its bullets.
 * Across the tests the hero's first argument varies (0, 2, 4, 100, 101) along with the bullet
 * behaviour each test names.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests : GameTest
{
    [Fact]
    public void heroShootsEnemyInRange()
    {
        Enemy enemy = scene.enemy(8, 0, 100, 1);
        Hero hero = scene.hero(0, 5, 10, 1, 0, 0, 10);
        Engine.run(3);
        // Blood must fall by at least one 10 and stay a whole multiple of 10, so only whole hits
        // of 10 count; how many land within 3 is left open.
        Assert.InRange(enemy.blood, 0, 90);
        Assert.Equal(0, enemy.blood % 10);
        // Time started at 5 and must have dropped to somewhere between 1 and 4.
        Assert.InRange(hero.Time, 1, 4);
    }

    [Fact]
    public void slowingBulletSlowsUntilItsTimeIsOver()
    {
        Enemy enemy = scene.enemy(8, 0, 1000, 1);
        scene.hero(2, 1, 10, 1, 0, 0, 10);
        Engine.run(2.5f);
        Assert.Equal(990, enemy.blood);
        // While the slow lasts the coefficient is 0.64 to three decimals; a further 3.5, 6 in all,
        // must bring it back to exactly 1.
        Assert.Equal(0.64, enemy.CoefficientSpeed, 3);
        Engine.run(3.5f);
        Assert.Equal(1, enemy.CoefficientSpeed);
    }

    [Fact]
    public void explodingBulletHurtsEnemyNearby()
    {
        Enemy first = scene.enemy(8, 0, 1000, 1);
        Enemy second = scene.enemy(8.8f, 0, 1000, 1);
        scene.hero(4, 1, 100, 1, 0, 0, 10);
        Engine.run(3);
        // The target and the enemy 0.8 further along each lose the same 44.
        Assert.Equal(1000 - 44, first.blood);
        Assert.Equal(1000 - 44, second.blood);
    }

    [Fact]
    public void vipSplashGrowsWithTheWave()
    {
        GameplayController.instance.level.level = 30;
        scene.enemy(8, 0, 1000, 1);
        Enemy second = scene.enemy(8.8f, 0, 1000, 1);
        scene.hero(100, 1, 100, 1, 0, 0, 10);
        Engine.run(2.5f);
        // At level 30 the neighbour loses 70, against the 40 lost in the next test at the default
        // level.
        Assert.Equal(1000 - 70, second.blood);
    }

    [Fact]
    public void vipAboveHundredExplodesAndIsPooledBack()
    {
        scene.enemy(8, 0, 1000, 1);
        Enemy second = scene.enemy(8.8f, 0, 1000, 1);
        scene.hero(101, 1, 100, 1, 0, 0, 10);
        Engine.run(2.5f);
        Assert.Equal(1000 - 40, second.blood);
        // Child 15 of listBulletTranform must then hold exactly one child.
        Assert.Equal(1, GameplayController.instance.listBulletTranform.GetChild(15).childCount);
    }

    [Fact]
    public void heroIsGoneAfterItsLastShot()
    {
        scene.enemy(8, 0, 100, 1);
        Hero hero = scene.hero(0, 1, 10, 1, 0, 0, 10);
        Engine.run(1.5f);
        // Unity's == reports a destroyed object as null, so this holds once the hero has been
        // destroyed.
        Assert.True(hero == null);
    }

    [Fact]
    public void noShotWhileNotPlaying()
    {
        GameplayController.instance.play = false;
        Enemy enemy = scene.enemy(8, 0, 100, 1);
        Hero hero = scene.hero(0, 5, 10, 1, 0, 0, 10);
        Engine.run(3);
        Assert.Equal(100, enemy.blood);
        Assert.Equal(5, hero.Time);
    }

    [Fact]
    public void bulletOnTheGroundIsPutAwayAfterThreeSeconds()
    {
        Enemy enemy = scene.enemy(8, 0, 100, 1);
        scene.hero(0, 1, 10, 1, 0, 0, 10);
        Engine.run(1.2f);
        Bullet bullet = Engine.live<Bullet>().Single();
        // With its target gone the bullet lands: 1.5 later it is still active with x velocity 0,
        // and only after 3 more is it inactive.
        Object.Destroy(enemy.gameObject);
        Engine.run(1.5f);
        Assert.True(bullet.gameObject.activeSelf);
        Assert.Equal(0, bullet.body.velocity.x);
        Engine.run(3);
        Assert.False(bullet.gameObject.activeSelf);
    }
}
