/*
 * Runs every non-blank input line as one command, then takes a text snapshot of the screen and
 * compares it with the snapshot from before the command. Removed lines are printed with "- " and
 * new ones with "+ ". An exception thrown by a command is printed and the loop goes on, so any
 * state it changed before throwing still shows up in the diff. The snapshot reaches every panel by
 * fixed child indexes into the tree that Scene.build creates, so a change to the order of nodes
 * there must be matched here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Plays the host's part: builds the scene, runs the engine's loop and reads one command a line,
/// then prints what the command changed on the screen ("show" prints all of it).
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene scene = Scene.build();
        // The first baseline is taken right after the build, so the first command's diff shows
        // only what that command changed.
        List<string> before = screen(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces do not shift the arguments. A blank
            // line is skipped without echo or snapshot.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                command(scene, w);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            List<string> after = screen(scene);
            if (w[0] == "show")
            {
                after.ForEach(Console.WriteLine);
            }
            else
            {
                // Except is a set difference: two identical lines (say two enemies with the same
                // position, blood and speed) count as one, and lines that only changed order print
                // nothing. If an enemy line goes from blood 10 to blood 8, the old line prints
                // with "- " and the new one with "+ ".
                before.Except(after).ToList().ForEach(s => Console.WriteLine("- " + s));
                after.Except(before).ToList().ForEach(s => Console.WriteLine("+ " + s));
            }
            // The baseline moves forward after every command, including "show", so the next diff
            // is taken against this snapshot.
            before = after;
        }
    }

    static void command(Scene scene, string[] w)
    {
        // Each word after the command is parsed at its own position, and an unparsable word
        // becomes 0. For "claim daily 3", n is [0, 3], which is why the row number is read from
        // n[1]. An argument that is missing throws IndexOutOfRangeException, which Main prints as
        // an error.
        int[] n = w.Skip(1).Select(s => int.TryParse(s, out int i) ? i : 0).ToArray();
        // float.TryParse uses the current culture, so the decimal separator accepted depends on
        // the machine's settings.
        float[] f = w.Skip(1).Select(s => float.TryParse(s, out float x) ? x : 0).ToArray();
        // Only the exact word "daily" selects the daily branch. "group" or any other second word
        // falls through to the unguarded case below it.
        bool daily = w.Length > 1 && w[1] == "daily";
        switch (w[0])
        {
            case "wait":
                Engine.run(f[0]);
                break;
            case "spin":
                scene.spin.spin(n[0]);
                break;
            case "claim" when daily:
                // Scene.button counts rows from 1. Row 0, or a row past the last, makes GetChild
                // throw, and the error is printed.
                MissionController.instance.receiveDailyMission(Scene.button(true, n[1]));
                break;
            case "claim":
                MissionController.instance.receiveGroupMission(Scene.button(false, n[1]));
                break;
            case "progress" when daily:
                MissionController.instance.eventDailyMission(n[1], n[2]);
                break;
            case "progress":
                MissionController.instance.eventGroupMission(n[1], n[2]);
                break;
            case "level":
                // The player level is written straight to save key 23, and loadMission then
                // rebuilds the rows for that level.
                SaveGame.instance.setKey(n[0], StaticVar.keySaveGame[23]);
                MissionController.instance.loadMission();
                break;
            case "enemy":
                scene.enemy(f[0], f[1], n[2], f[3]);
                break;
            case "hero":
                scene.hero(n[0], n[1], n[2], f[3], f[4], f[5], f[6]);
                break;
            // A bare "levelup" throws while this guard reads w[1], and that error is printed like
            // any other.
            case "levelup" when w[1] == "end":
                scene.effect.setActiveFalse();
                break;
            case "levelup":
                // NAME is passed as its integer parse, so text that is not a number arrives as 0.
                scene.effect.setSkins(n[0], n[1]);
                break;
            case "show":
                break;
            default:
                Console.WriteLine("commands: wait S | spin K | claim daily|group N | progress daily|group I V | level N"
                    + " | enemy X Y BLOOD SPEED | hero LEVEL LIFETIME DAME SPEED X Y DISTANCE | levelup LV NAME | levelup end | show");
                break;
        }
    }

    /// <summary>
    /// The first line reads save keys through getKey, which gives 0 for a key that was never set.
    /// </summary>
    static List<string> screen(Scene scene)
    {
        SaveGame save = SaveGame.instance;
        string[] key = StaticVar.keySaveGame;
        List<string> lines = new List<string>
        {
            "diamonds " + save.getKey(key[0]) + ", exp " + save.getKey(key[1]) + ", tickets " + save.getKey(key[11])
                + ", fire " + save.getKey(key[18]) + ", ice " + save.getKey(key[19]) + ", boosters 12/14/15/16 "
                + save.getKey(key[12]) + "/" + save.getKey(key[14]) + "/" + save.getKey(key[15]) + "/" + save.getKey(key[16])
                + ", player level " + save.getKey(key[23]),
            "ticket text '" + UIController.instance.ticketText.text + "', skill texts fire '" + UIController.instance.skillFireText.text
                + "' ice '" + UIController.instance.skillIceText.text + "'"
        };
        // Children 0 to 2 of the mission panel are tabs, 3 is the daily page and 4 is the group
        // page. On the daily page, child 0 holds the rows and child 1 the notice.
        Transform panel = MissionController.instance.missionPanel.transform;
        if (panel.GetChild(3).GetChild(1).gameObject.activeSelf)
        {
            lines.Add("daily: notice, missions open at level 4");
        }
        rows(lines, "daily", panel.GetChild(3).GetChild(0));
        rows(lines, "group", panel.GetChild(4).GetChild(0));
        // The badge is child 0 of the mission button.
        lines.Add("mission badge " + (MissionController.instance.missionButton.transform.GetChild(0).gameObject.activeSelf ? "on" : "off"));
        if (MissionController.instance.receiveMissionPanel.activeSelf)
        {
            foreach (Transform item in MissionController.instance.receiveMissionPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0))
            {
                if (item.gameObject.activeSelf)
                {
                    // On each item, child 2 is Value and its child 0 holds the number shown.
                    lines.Add("reward popup: " + item.gameObject.name + " " + item.GetChild(2).GetChild(0).GetComponent<Text>().text);
                }
            }
        }
        if (scene.spin.spinReward.activeSelf)
        {
            foreach (Transform prize in scene.spin.spinReward.transform.GetChild(0).GetChild(0).GetChild(1))
            {
                if (prize.gameObject.activeSelf)
                {
                    lines.Add("wheel popup: " + prize.gameObject.name);
                }
            }
        }
        foreach (Transform cell in scene.spin.roll)
        {
            // Child 0 of a cell is its Highlight, so an active one means the cell is lit.
            if (cell.GetChild(0).gameObject.activeSelf)
            {
                lines.Add("wheel lit: " + cell.gameObject.name);
            }
        }
        foreach (GameObject shop in new[] { UIController.instance.shopItemPanel, UIController.instance.shopDiamondPanel })
        {
            if (shop.activeSelf)
            {
                lines.Add("shop open: " + shop.name);
            }
        }
        // Engine.live lists only components that are active in the hierarchy and enabled, so
        // prefabs and hidden objects are left out.
        foreach (Enemy enemy in Engine.live<Enemy>())
        {
            // The Vector2 cast drops z, and the stub formats the result as "(x.xx, y.yy)".
            lines.Add("enemy at " + (Vector2)enemy.transform.position + " blood " + enemy.blood + " speed x" + enemy.CoefficientSpeed);
        }
        foreach (Hero hero in Engine.live<Hero>())
        {
            lines.Add(hero.ID + " level " + hero.Level + " at " + (Vector2)hero.gameObject.transform.position + " shots left " + hero.Time);
        }
        foreach (Bullet bullet in Engine.live<Bullet>())
        {
            lines.Add("bullet of " + bullet.transform.parent.gameObject.name + " at " + (Vector2)bullet.transform.position);
        }
        // Copies of the prefab are named "DamageText(Clone)", which this prefix matches. The
        // prefab itself is never live.
        foreach (Text damage in Engine.live<Text>().Where(t => t.gameObject.name.StartsWith("DamageText")))
        {
            lines.Add("damage " + damage.text + " at " + (Vector2)damage.transform.position);
        }
        GameObject skeleton = scene.effect.gameObject.transform.GetChild(0).gameObject;
        lines.Add("level-up effect " + (skeleton.activeSelf ? "shown" : "hidden") + ", skin " + skeleton.GetComponent<SkeletonRenderer>().skeleton.Skin);
        // Engine.components includes inactive objects, so hidden cards are listed too. The prefab
        // is excluded by reference.
        foreach (Card card in Engine.components.OfType<Card>().Where(c => c.gameObject != GameplayController.instance.cardPrefap))
        {
            lines.Add("card " + card.name + " level " + card.level + " at " + (Vector2)card.transform.position + (card.gameObject.activeSelf ? " shown" : " hidden"));
        }
        return lines;
    }

    /// <summary>
    /// Each row is laid out as Row, then Mission. Mission child 0 is the Name text, child 1 a Bar
    /// whose Fill image has a Count text, and child 2 Reward. Reward holds Exp, Diamond, Booster,
    /// Status and the claim button, in that order. Inactive rows are skipped.
    /// </summary>
    static void rows(List<string> lines, string kind, Transform rows)
    {
        foreach (Transform row in rows)
        {
            if (!row.gameObject.activeSelf)
            {
                continue;
            }
            Transform mission = row.GetChild(0);
            Transform reward = mission.GetChild(2);
            string text = kind + " " + row.gameObject.name + ": " + mission.GetChild(0).GetComponent<Text>().text + ", "
                + mission.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text + " bar " + mission.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount.ToString("0.00");
            // Only the first three reward children are the reward icons. Each one's value text
            // sits two levels down.
            for (int i = 0; i < 3; i++)
            {
                if (reward.GetChild(i).gameObject.activeSelf)
                {
                    text += ", reward " + reward.GetChild(i).gameObject.name + " " + reward.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text;
                }
            }
            // The claim button (child 4) being active takes precedence. Otherwise the Status text
            // (child 3) decides between received and in progress.
            lines.Add(text + (reward.GetChild(4).gameObject.activeSelf ? ", [claim " + reward.GetChild(4).gameObject.name + "]"
                : reward.GetChild(3).GetChild(0).GetComponent<Text>().text == "RECEIVED" ? ", RECEIVED" : ", in progress"));
        }
    }
}
