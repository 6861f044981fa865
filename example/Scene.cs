/*
 * Creates the game's object tree with the node, add and path helpers, which append named children
 * in call order, so that GetChild indexes elsewhere land on the intended objects. build first
 * resets the engine, which marks every object of an earlier build as destroyed so it compares
 * equal to null. It then wires the controllers, prefabs, mission panel, wheel and level-up effect,
 * and runs one frame so that Start methods run before the scene is returned. enemy and hero place
 * copies of the prefabs that build sets up.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Builds the scene that the scripts index into, as a Unity scene would hold it, and places
/// heroes and enemies. The example and the tests both start from here.
/// </summary>
public class Scene
{
    public Spin spin;
    public LvUpEffect effect;
    public GameObject heroPrefap;
    public GameObject enemyPrefap;
    /// <summary>
    /// Numbers the heroes of this Scene for their IDs: the first is "Hero_1", the next "Hero_2".
    /// </summary>
    int heroCount;

    public static Scene build()
    {
        Engine.reset();
        Scene scene = new Scene();
        GameObject game = new GameObject("Gameplay");
        // game is an active root and not a prefab, so each AddComponent here awakes it at once.
        // SaveGame and UIController therefore set their static instance before the lines below
        // read it.
        GameplayController gameplay = game.AddComponent<GameplayController>();
        PrefapList prefaps = game.AddComponent<PrefapList>();
        game.AddComponent<SaveGame>();
        UIController ui = game.AddComponent<UIController>();
        ui.ticketText = add<Text>(game.transform, "Ticket");
        ui.skillFireText = add<Text>(game.transform, "SkillFire");
        ui.skillIceText = add<Text>(game.transform, "SkillIce");
        ui.shopItemPanel = node(game.transform, "ShopItem");
        ui.shopDiamondPanel = node(game.transform, "ShopDiamond");
        // The shops start hidden, and Program.screen lists a shop only once it is opened.
        ui.shopItemPanel.SetActive(false);
        ui.shopDiamondPanel.SetActive(false);
        SoundController sound = game.AddComponent<SoundController>();
        sound.audioSource = game.AddComponent<AudioSource>();
        // Fifteen clips, Sound_0 to Sound_14, one for each index SoundController may play.
        sound.listSound = new AudioClip[15];
        for (int i = 0; i < 15; i++)
        {
            sound.listSound[i] = new AudioClip { name = "Sound_" + i };
        }

        gameplay.listBulletTranform = node(game.transform, "Bullets").transform;
        for (int i = 0; i < 16; i++)
        {
            node(gameplay.listBulletTranform, "Pool_" + i);
        }
        gameplay.listCardSlot = node(game.transform, "Slots").transform;
        for (int i = 0; i < 12; i++)
        {
            // Slots form a grid of four columns 1.5 apart, with rows going down. For i = 5: x = -6
            // + 1 * 1.5 = -4.5 and y = -4 - (5 / 4) * 1.5 = -5.5, using integer division.
            node(gameplay.listCardSlot, "Slot_" + i).transform.position = new Vector3(-6 + i % 4 * 1.5f, -4 - i / 4 * 1.5f, 0);
        }
        // Objects from Engine.prefab have no parent and count as inactive. Components added to
        // them or their children are neither awoken nor listed by Engine.live until Instantiate
        // copies them.
        gameplay.damageTextPrefap = Engine.prefab("DamageText");
        gameplay.damageTextPrefap.AddComponent<Text>();
        gameplay.cardPrefap = Engine.prefab("Card");
        gameplay.cardPrefap.AddComponent<Card>();
        prefaps.boomBulletPrefaps = new[] { Engine.prefab("Boom") };
        prefaps.boomBulletPrefaps[0].AddComponent<Boom>();
        prefaps.bloodListPrefaps = new[] { Engine.prefab("Blood") };
        prefaps.bulletListPrefaps = new GameObject[15];
        for (int i = 0; i < 15; i++)
        {
            prefaps.bulletListPrefaps[i] = bullet("Bullet_" + i);
        }
        prefaps.bulletVipListPrefaps = new[] { bullet("BulletVip_0"), bullet("BulletVip_1") };

        scene.heroPrefap = Engine.prefab("Hero");
        // A SetTrigger("Attack") on a copy calls setBullet 0.1 seconds later on each of its
        // behaviours that has that method.
        scene.heroPrefap.AddComponent<Animator>().clipEvents["Attack"] = ("setBullet", 0.1f);
        scene.heroPrefap.AddComponent<Hero>();
        Transform bar = node(scene.heroPrefap.transform, "Bar").transform;
        add<Image>(bar, "Shots");
        Transform icons = node(bar, "BulletIcons").transform;
        node(icons, "Plain");
        node(icons, "Slow");
        node(icons, "Explode");
        // The prefab root is at the origin, so Muzzle's local position is (0.5, 1). Copies keep
        // it, and the muzzle stays that offset from the hero.
        node(scene.heroPrefap.transform, "Muzzle").transform.position = new Vector3(0.5f, 1, 0);

        scene.enemyPrefap = Engine.prefab("Enemy");
        // Boom damages colliders by this tag. Layer 8 is the bit 1 << 8 = 256 in a CircleCastAll
        // mask.
        scene.enemyPrefap.tag = "Enemy";
        scene.enemyPrefap.layer = 8;
        // Neither the enemy nor the ground has a Rigidbody2D, so the engine reports no overlap
        // between the two. Only a pair in which one side has a body raises OnTriggerEnter2D, as
        // bullets do.
        scene.enemyPrefap.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
        scene.enemyPrefap.AddComponent<Enemy>();
        GameObject ground = new GameObject("Ground") { tag = "Ground" };
        ground.transform.position = new Vector3(0, -3, 0);
        // The ground spans y from -3.5 to -2.5 and x from -100 to 100.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(200, 1);

        GameObject missions = new GameObject("Missions");
        MissionController mission = missions.AddComponent<MissionController>();
        mission.missionPanel = node(missions.transform, "MissionPanel");
        // Three empty tabs come first, so Daily becomes child 3 and Group child 4, as
        // Program.screen and button expect.
        for (int i = 0; i < 3; i++)
        {
            node(mission.missionPanel.transform, "Tab_" + i);
        }
        Transform daily = node(mission.missionPanel.transform, "Daily").transform;
        missionRows(node(daily, "Rows").transform, "Daily_", 14);
        // The notice is created after Rows so that it is child 1 of the daily page.
        node(daily, "Notice").SetActive(false);
        missionRows(node(node(mission.missionPanel.transform, "Group").transform, "Rows").transform, "Group_", 13);
        mission.missionButton = node(missions.transform, "MissionButton");
        node(mission.missionButton.transform, "Badge").SetActive(false);
        mission.receiveMissionPanel = node(missions.transform, "ReceivePanel");
        // Four nested frames, matching the four GetChild(0) steps that Program.screen takes to
        // reach the reward items.
        Transform items = path(mission.receiveMissionPanel.transform, 4);
        string[] itemNames = { "Ticket", "Booster14", "Booster12", "Booster15", "Booster16", "SkillFire", "SkillIce", "Exp", "Diamond" };
        foreach (string itemName in itemNames)
        {
            Transform item = node(items, itemName).transform;
            node(item, "Icon");
            node(item, "Name");
            // Each item is Icon (0), Name (1), then Value (2) with a Text child, which is the text
            // the reward popup line reports.
            add<Text>(node(item, "Value").transform, "Text");
        }
        // The panel is hidden only after its children exist.
        mission.receiveMissionPanel.SetActive(false);

        GameObject wheel = new GameObject("Wheel");
        scene.spin = wheel.AddComponent<Spin>();
        scene.spin.roll = node(wheel.transform, "Roll").transform;
        for (int i = 0; i < 6; i++)
        {
            Transform cell = node(scene.spin.roll, "Cell_" + i).transform;
            // Highlight is created first so that it is child 0 of the cell, the child read as lit.
            node(cell, "Highlight").SetActive(false);
            node(cell, "Frame");
            node(cell, "Icon");
        }
        scene.spin.spinReward = node(wheel.transform, "SpinReward");
        // Title is added before Prizes so that Prizes is child 1 of the inner frame.
        Transform prizes = path(scene.spin.spinReward.transform, 2);
        node(prizes, "Title");
        prizes = node(prizes, "Prizes").transform;
        for (int i = 0; i < 6; i++)
        {
            node(prizes, "Prize_" + i);
        }
        scene.spin.spinReward.SetActive(false);

        GameObject lvUp = new GameObject("LvUpEffect");
        scene.effect = lvUp.AddComponent<LvUpEffect>();
        node(lvUp.transform, "Skeleton").AddComponent<SkeletonRenderer>();
        lvUp.transform.GetChild(0).gameObject.SetActive(false);

        // This frame calls Start on the live behaviours and moves Engine.time to 0.02.
        Engine.frame();
        return scene;
    }

    public Enemy enemy(float x, float y, int blood, float speed)
    {
        // Instantiate runs Awake on the copy. blood and Speed are set after that but before Start,
        // which waits for the next frame.
        Enemy enemy = Object.Instantiate(enemyPrefap, new Vector3(x, y, 0), Quaternion.identity).GetComponent<Enemy>();
        enemy.blood = blood;
        enemy.Speed = speed;
        return enemy;
    }

    public Hero hero(int level, int lifeTime, int dame, float speedAttack, float x, float y, float distance)
    {
        Hero hero = Object.Instantiate(heroPrefap, new Vector3(x, y, 0), Quaternion.identity).GetComponent<Hero>();
        // The pre-increment means the first hero gets "Hero_1".
        hero.loadHero("Hero_" + ++heroCount, level, lifeTime, dame, speedAttack, new Vector2(x, y), distance);
        return hero;
    }

    /// <summary>
    /// The claim button of row n (from 1) of the daily or long-term missions.
    /// </summary>
    public static GameObject button(bool daily, int n)
    {
        Transform rows = MissionController.instance.missionPanel.transform.GetChild(daily ? 3 : 4).GetChild(0);
        // Row n sits at index n - 1. From it the path goes to Mission (0), then Reward (2), then
        // the claim button (4).
        return rows.GetChild(n - 1).GetChild(0).GetChild(2).GetChild(4).gameObject;
    }

    /// <summary>
    /// The claim button of each row is named with the prefix and the row number, for example
    /// "Daily_3", which is the name Program.screen prints in "[claim ...]".
    /// </summary>
    static void missionRows(Transform rows, string button, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Transform mission = node(node(rows, "Row_" + (i + 1)).transform, "Mission").transform;
            add<Text>(mission, "Name");
            // Count is a child of the Fill image, so the bar's fill and its count text are reached
            // by the same path.
            add<Text>(add<Image>(node(mission, "Bar").transform, "Fill").transform, "Count");
            Transform reward = node(mission, "Reward").transform;
            foreach (string icon in new[] { "Exp", "Diamond", "Booster" })
            {
                add<Text>(node(node(reward, icon).transform, "Icon").transform, "Value");
            }
            add<Text>(node(reward, "Status").transform, "Text");
            add<Text>(node(reward, button + (i + 1)).transform, "Text");
        }
    }

    static GameObject bullet(string name)
    {
        GameObject bullet = Engine.prefab(name);
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        bullet.AddComponent<Bullet>();
        // The tip sits at the right edge of the 0.3-wide box.
        node(bullet.transform, "Tip").transform.position = new Vector3(0.15f, 0, 0);
        return bullet;
    }

    /// <summary>
    /// Chains depth nested "Frame_i" nodes and returns the innermost one. A depth of 0 returns
    /// parent itself.
    /// </summary>
    static Transform path(Transform parent, int depth)
    {
        for (int i = 0; i < depth; i++)
        {
            parent = node(parent, "Frame_" + i).transform;
        }
        return parent;
    }

    /// <summary>
    /// A new node starts at the world origin, and attaching it keeps that world position. Under a
    /// parent at (2, 0) its local position becomes (-2, 0), while under the prefabs, whose roots
    /// are at the origin, local and world positions are the same.
    /// </summary>
    static GameObject node(Transform parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        return g;
    }

    static T add<T>(Transform parent, string name) where T : Component
    {
        return node(parent, name).AddComponent<T>();
    }
}
