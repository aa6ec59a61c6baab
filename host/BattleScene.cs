// The host's builder of the battle scenes "Game" and "Tutorial": the 4 x 4 map of boxes A1 to D4,
// a level per box (the tutorial's two), houses, the player, the camera, the HUD and the prefabs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    const int WeaponLayer = 8;

    /// <summary>
    /// Turns a zero-based column and row into a map box name. For example, column 2 and row 0 give
    /// "C1". The leading "" makes the whole expression string concatenation; without it, the char
    /// plus (row + 1) would be added as integers. The neighbour test in BuildHud compares these two
    /// characters directly.
    /// </summary>
    static string BoxName(int column, int row) => "" + (char)('A' + column) + (row + 1);

    /// <summary>Name, WeaponType, damage min and max, magazine, reserve, fire interval.</summary>
    static readonly (string name, int type, int min, int max, int magazine, int reserve, float interval)[] WeaponStats =
    {
        ("Bat", 0, 0, 0, 0, 0, 0),
        ("Pistol", 1, 8, 13, 7, 21, 0.4f),
        ("Shotgun", 2, 6, 11, 2, 8, 0.9f),
        ("Ak47", 2, 7, 12, 30, 60, 0.12f),
        ("Sniper", 2, 40, 60, 5, 10, 1.2f),
    };

    /// <summary>
    /// Copies one row of WeaponStats into a new WeaponManager under parent. Held and loose weapons
    /// both go through this method, so a weapon's stats are the same in a hand and on the ground.
    /// An index outside the table throws.
    /// </summary>
    static WeaponManager Weapon(int index, Transform parent)
    {
        var s = WeaponStats[index];
        var go = Node(s.name, parent);
        var weapon = go.AddComponent<WeaponManager>();
        weapon.WeaponType = s.type;
        // Damage is passed as a two-element array holding the minimum and then the maximum.
        weapon.Damage = new[] { s.min, s.max };
        // The magazine size sets both the capacity and the current rounds, so every weapon starts
        // with a full magazine. For the pistol that is 7 of 7, with 21 held in AmmoCount.
        weapon.CaseSize = weapon.AmmoCaseCount = s.magazine;
        weapon.AmmoCount = s.reserve;
        weapon.FireInterval = s.interval;
        return weapon;
    }

    /// <summary>A weapon held in a hand: the muzzle flash as child 0, the fire point at the muzzle.</summary>
    static GameObject HeldWeapon(int index, Transform hand)
    {
        var weapon = Weapon(index, hand);
        // Held weapons start inactive, so none of a hand's weapons shows until something activates
        // one.
        weapon.gameObject.SetActive(false);
        weapon.gameObject.AddComponent<AudioSource>();
        // Flash is created before Firepos so that it becomes child 0. Its alpha of 0 keeps it
        // invisible until its colour is changed.
        Node("Flash", weapon.transform).AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // The fire point sits 0.5 units along negative local x, the same side as the hand and the
        // hit boxes.
        weapon.Firepos = Node("Firepos", weapon.transform, -0.5f, 0).transform;
        return weapon.gameObject;
    }

    /// <summary>A weapon lying loose: its own body, a trigger to be picked up by, on the weapons' layer.</summary>
    static GameObject Pickup(int index, Transform parent, float x = 0, float y = 0)
    {
        var weapon = Weapon(index, parent);
        weapon.transform.localPosition = new Vector3(x, y);
        // Layer 8 is the layer the bots' WatsIsWeapon mask selects, so this is what lets a bot
        // detect the weapon.
        weapon.gameObject.layer = WeaponLayer;
        weapon.gameObject.AddComponent<Rigidbody2D>();
        var box = weapon.gameObject.AddComponent<BoxCollider2D>();
        // As a trigger, the pickup reports overlaps without blocking any character.
        box.isTrigger = true;
        box.size = new Vector2(1, 0.4f);
        return weapon.gameObject;
    }

    /// <summary>
    /// A kit has no script of its own. Other code can only recognise it by the "Kit" tag and its
    /// 0.6 by 0.6 trigger.
    /// </summary>
    static GameObject Kit(Transform parent, float x = 0, float y = 0)
    {
        var kit = Node("Kit", parent, x, y);
        kit.tag = "Kit";
        var box = kit.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.6f, 0.6f);
        return kit;
    }

    /// <summary>
    /// Builds an attack area 0.8 units along negative local x, in front of the character. Its
    /// collider starts disabled and is only opened during an attack. Damage is stored as a minimum
    /// and maximum, and isPlayer marks whose blow it is. The collider is returned so the caller can
    /// assign it.
    /// </summary>
    static Collider2D HitBox(string name, Transform parent, int min, int max, bool isPlayer)
    {
        var go = Node(name, parent, -0.8f, 0);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.enabled = false;
        var hit = go.AddComponent<HitManager>();
        hit.Damage = new[] { min, max };
        hit.isPlayer = isPlayer;
        go.AddComponent<AudioSource>();
        return box;
    }

    /// <summary>
    /// The player and the bots share this body and capsule. The capsule is 0.5 wide and 2.76 tall,
    /// shifted down by 0.12, so everyone collides alike.
    /// </summary>
    static Rigidbody2D Character(GameObject go)
    {
        var body = go.AddComponent<Rigidbody2D>();
        var capsule = go.AddComponent<CapsuleCollider2D>();
        capsule.offset = new Vector2(0, -0.12f);
        capsule.size = new Vector2(0.5f, 2.76f);
        return body;
    }

    /// <summary>A bot under a parent that its death destroys.</summary>
    static GameObject Bot(Transform parent, string name, float x, bool active, Battle battle)
    {
        // The holder takes the position and the active flag. The bot itself sits at the holder's
        // origin, so callers move and activate the returned holder.
        var holder = Node(name, parent, x, 0, active);
        var go = Node("Bot", holder.transform);
        // Bots are tagged "Enemy"; the player's tag is "Player".
        go.tag = "Enemy";
        var anim = go.AddComponent<Animator>();
        // The "Hit" and "Hit weapon" clips call ShootEffect, which opens the hit box.
        anim.events["Hit"] = new[] { "ShootEffect" };
        anim.events["Hit weapon"] = new[] { "ShootEffect" };
        // The bot gets the same body and capsule as the player.
        Character(go);
        var bot = go.AddComponent<EnemyController>();
        bot.Health = 100;
        // Three empty weapon slots.
        bot.Weapons = new GameObject[3];
        bot.Bullet = battle.Bullet;
        bot.BulletShotgun = battle.BulletShotgun;
        bot.ParticleBlood = battle.Blood;
        bot.ParticleExtraBlood = battle.ExtraBlood;
        bot.PrefabWeapons = battle.Pickups;
        // This mask has only bit 8 set (1 << 8 = 256), which matches the layer given to loose
        // weapons in Pickup.
        bot.WatsIsWeapon = 1 << WeaponLayer;

        bot.Body = Node("Body", go.transform);
        string[] parts = { "Head", "Body", "RightHand", "RightHandm", "LeftHand", "LeftHandm", "RightLeg", "RightLegm", "LeftLeg", "LeftLegm" };
        // Creates ten inactive variants of each of the ten part names, for example Head0 to Head9,
        // giving a ten by ten array in the order of parts.
        var skins = parts.Select(part => Enumerable.Range(0, 10).Select(i => Node(part + i, bot.Body.transform, 0, 0, false)).ToArray()).ToArray();
        // skins[k] is assigned by position in parts, so changing the order of parts changes which
        // skin field gets which part.
        bot.HeadSkin = skins[0]; bot.BodySkin = skins[1]; bot.RightHandSkin = skins[2]; bot.RightHandmSkin = skins[3];
        bot.LeftHandSkin = skins[4]; bot.LeftHandmSkin = skins[5]; bot.RightLegSkin = skins[6]; bot.RightLegmSkin = skins[7];
        bot.LeftLegSkin = skins[8]; bot.LeftLegmSkin = skins[9];
        bot.EyesObj = Node("Eyes", bot.Body.transform);
        // A single inactive armor object.
        bot.ArmorsObj = new[] { Node("Armor", bot.Body.transform, 0, 0, false) };

        // The ragdoll: every child a body with a collider.
        bot.PhisicsBody = Node("PhisicsBody", go.transform, 0, 0, false);
        var dead = bot.PhisicsBody.AddComponent<DeadScript>();
        // Each ragdoll part is a child of PhisicsBody at (px, py), with its own mass and a 0.4 by
        // 0.8 box.
        Rigidbody2D Part(string partName, float px, float py, float mass)
        {
            var part = Node(partName, bot.PhisicsBody.transform, px, py);
            var body = part.AddComponent<Rigidbody2D>();
            body.mass = mass;
            part.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.8f);
            return body;
        }
        // The torso weighs 10 and sits at the origin. Each leg weighs 2 and sits 0.9 below it, 0.1
        // to either side.
        dead.rBody = Part("Torso", 0, 0, 10);
        dead.Legs = new[] { Part("LeftLeg", -0.1f, -0.9f, 2), Part("RightLeg", 0.1f, -0.9f, 2) };

        // The name and flag float 1.8 units above the bot on the bot's own canvas.
        var canvas = Ui("Canvas", go.transform, 0, 1.8f);
        bot.CanvasTransform = canvas.transform;
        bot.PlayerName = Label("Name", canvas.transform);
        bot.FlagImage = Picture("Flag", canvas.transform);

        // A bot's bare hit does 5 to 10 and its weapon hit 10 to 20. The player's hit boxes do 10
        // to 20 and 20 to 35.
        bot.HitCollider = HitBox("Hit", go.transform, 5, 10, false);
        bot.HitWeaponCollider = HitBox("HitWeapon", go.transform, 10, 20, false);
        // One unit below the bot's origin.
        bot.TriggerWeapon = Node("TriggerWeapon", go.transform, 0, -1).transform;
        bot.BagHandle = Node("BagHandle", go.transform).transform;
        bot.BagPistol = Node("BagPistol", go.transform).transform;
        bot.BagMashinegun = Node("BagMashinegun", go.transform).transform;
        // Each bag gets inactive objects named like the WeaponStats rows: the bat in the handle
        // bag, the pistol in its own bag, and the three larger guns together.
        Node("Bat", bot.BagHandle, 0, 0, false);
        Node("Pistol", bot.BagPistol, 0, 0, false);
        foreach (string bagged in new[] { "Shotgun", "Ak47", "Sniper" }) Node(bagged, bot.BagMashinegun, 0, 0, false);
        // The hand is part of the body, which death hides, with the weapons it holds.
        var hand = Node("Hand", bot.Body.transform, -0.5f, 0.3f).transform;
        // Index i of AllWeapons is row i of WeaponStats, the same index that Pickups uses.
        bot.AllWeapons = Enumerable.Range(0, WeaponStats.Length).Select(i => HeldWeapon(i, hand)).ToList();
        return holder;
    }

    /// <summary>
    /// Holds the prefabs that BuildBattle creates once and hands to every Bot, so all bots and the
    /// player point at the same bullet, blood and pickup objects.
    /// </summary>
    class Battle
    {
        public GameObject Bullet, BulletShotgun, Blood, ExtraBlood;
        public List<GameObject> Pickups;
    }

    /// <summary>
    /// Builds a 2 by 4 trigger at y -1. Edge zones shift their box by offset, half its width
    /// outward.
    /// </summary>
    static GameObject Zone(string name, Transform level, float x, float offset, bool travel)
    {
        var zone = Node(name, level, x, -1);
        var box = zone.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.offset = new Vector2(offset, 0);
        box.size = new Vector2(2, 4);
        // Child 0: where the player arrives when coming from the level this zone leads to.
        Node("Spawn", zone.transform, offset == 0 ? 0 : -3 * offset, 0);
        // Only zones that lead somewhere get a TravelTrigger. A "Border" zone stays a plain
        // trigger.
        if (travel) zone.AddComponent<TravelTrigger>();
        return zone;
    }

    /// <summary>Where a level ends at the map's edge: a solid wall past its border zone.</summary>
    static void Wall(Transform level, float x) => Node("Wall", level, x, 3).AddComponent<BoxCollider2D>().size = new Vector2(2, 10);

    /// <summary>
    /// The ground's centre is at y -3 and it is 2 tall, so its top surface is at y -2. Levels use a
    /// width of 60 and houses 30.
    /// </summary>
    static GameObject Ground(Transform parent, float width)
    {
        var ground = Node("Ground", parent, 0, -3);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(width, 2);
        return ground;
    }

    /// <summary>
    /// A level: child 0 ends in the loot points; edge zones (offset -1 and 1) lead to the boxes left
    /// and right, or only border the camera at the map's edge, where a wall stands; door zones lead
    /// to the boxes above and below; a house zone is named by its house's index in AllHouses.
    /// </summary>
    static GameObject Level(string name, Transform world, string left, string right, string[] doors, int house)
    {
        // Levels start inactive, and BuildBattle activates the one the player starts in.
        var level = Node(name, world, 0, 0, false);
        // Props is created first so that it is the level's child 0, with the loot points beneath
        // it. Point0 and Point1 sit 10 units to each side at y -1.5.
        var points = Node("LootPoints", Node("Props", level.transform).transform);
        Node("Point0", points.transform, -10, -1.5f);
        Node("Point1", points.transform, 10, -1.5f);
        // A missing neighbour gives a zone named "Border" with no TravelTrigger at the same x of
        // ±20.
        Zone(left ?? "Border", level.transform, -20, -1, left != null);
        Zone(right ?? "Border", level.transform, 20, 1, right != null);
        // The wall stands at ±22, just outside the border zone, while the level's ground reaches
        // to ±30.
        if (left == null) Wall(level.transform, -22);
        if (right == null) Wall(level.transform, 22);
        // doors[0] is the box above and is placed at x -8. doors[1] is the box below, at x 8. Null
        // entries get no zone, and an empty array gives none at all.
        for (int i = 0; i < doors.Length; i++)
            if (doors[i] != null) Zone(doors[i], level.transform, i == 0 ? -8 : 8, 0, true);
        // A house index of -1 means the box has no house. Otherwise the zone is named by the index
        // as text, for example "0" for A1's house in either scene.
        if (house >= 0) Zone(house.ToString(), level.transform, -4, 0, true).tag = "Travel house trigger";
        Ground(level.transform, 60);
        return level;
    }

    /// <summary>A house: the ground, the loot point (on a 1/30 scale, as SpawnLoot scales loot by 30) and the door out to its level.</summary>
    static GameObject House(Transform world, string levelName)
    {
        // Houses are placed at x -4, the same x as the house zone in a level, and start inactive.
        var house = Node("house", world, -4, 0, false);
        Ground(house.transform, 30);
        Node("LootPoint", house.transform, -2, -1.5f).transform.localScale = new Vector3(1 / 30f, 1 / 30f, 1);
        // The way out of the house is a travel zone named after its level, 4 units in.
        Zone(levelName, house.transform, 4, 0, true);
        return house;
    }

    static void BuildBattle(bool tutorialScene)
    {
        var flags = Flags();
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.AllFlags = flags;
        // Game has 25 players in all and Tutorial has 10.
        manager.CountWave = 1;
        manager.GeneralCountPlayers = tutorialScene ? 10 : 25;
        var ads = new GameObject("Admob_Runner").AddComponent<Admob_Runner>();
        ads.AppId = "ca-app-pub-0000000000000000~0000000000";
        // Tutorial is null in Game. BuildHud and the level code both branch on this.
        TutorialManager tutorial = tutorialScene ? new GameObject("TutorialManager").AddComponent<TutorialManager>() : null;

        // Prefabs stay out of the scene under an inactive holder until instantiated.
        var prefabs = Node("Prefabs", null, 0, 0, false).transform;
        var battle = new Battle();
        battle.Bullet = Node("Bullet", prefabs);
        // With gravityScale 0 the bullet flies without dropping, and its trigger box only reports
        // overlaps.
        battle.Bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        var bulletBox = battle.Bullet.AddComponent<BoxCollider2D>();
        bulletBox.isTrigger = true;
        bulletBox.size = new Vector2(0.5f, 0.2f);
        battle.Bullet.AddComponent<BulletManager>();
        battle.BulletShotgun = Node("BulletShotgun", prefabs);
        // The shotgun prefab holds a reference to the plain bullet prefab.
        battle.BulletShotgun.AddComponent<Bullet_Shotgun>().Bullet = battle.Bullet;
        battle.Blood = Node("Blood", prefabs);
        battle.Blood.AddComponent<ParticleSystem>();
        battle.ExtraBlood = Node("ExtraBlood", prefabs);
        battle.ExtraBlood.AddComponent<ParticleSystem>();
        // One pickup per WeaponStats row, in table order, kept under the inactive Prefabs holder.
        battle.Pickups = Enumerable.Range(0, WeaponStats.Length).Select(i => Pickup(i, prefabs)).ToList();
        // A single kit prefab is shared by every loot slot that uses it.
        var kit = Kit(prefabs);
        // 0 to 5 common, 6 and 7 rarer, 8 and up the rarest.
        manager.Loots = new[] { kit, kit, battle.Pickups[0], battle.Pickups[1], kit, battle.Pickups[1], battle.Pickups[2], battle.Pickups[3], battle.Pickups[4] };
        // The template bot's holder is active, but it stays out of the scene because its parent,
        // Prefabs, is inactive.
        manager.BotObj = Bot(prefabs, "BotObj", 0, true, battle);

        // Levels and houses
        var world = Node("World", null).transform;
        manager.AllLevels = new List<GameObject>();
        if (tutorialScene)
        {
            // In the tutorial, A1 has B1 on its right and house 0, and B1 has A1 on its left and
            // no house. Neither has doors.
            var start = Level("A1", world, null, "B1", new string[0], 0);
            var next = Level("B1", world, "A1", null, new string[0], -1);
            // Only the starting level is activated; the others stay as Level left them.
            start.SetActive(true);
            manager.AllLevels.Add(start);
            manager.AllLevels.Add(next);
            var house = House(world, "A1");
            // This pistol starts with 35 in reserve instead of the table's 21.
            Pickup(1, house.transform, -3, -1).GetComponent<WeaponManager>().AmmoCount = 35;
            Kit(house.transform, -1, -1.5f);
            // The house becomes index 0 in AllHouses, which matches the zone "0" that Level made
            // in A1.
            manager.AllHouses.Add(house);
            // Slots 0, 2, 3, 8 and 9 are filled here, and BuildHud fills 1, 5, 6 and 7. The array
            // must exist before BuildHud runs.
            tutorial.OtherObj = new GameObject[10];
            tutorial.OtherObj[3] = Node("ExitHint", house.transform, 3, 1, false);
            // "0" is the house zone that Level created in A1 for house index 0.
            tutorial.OtherObj[0] = start.transform.Find("0").gameObject;
            // Both tutorial bots start inactive, at x 10 in A1 and x 12 in B1.
            tutorial.OtherObj[2] = Bot(start.transform, "Enemy", 10, false, battle);
            tutorial.OtherObj[8] = Bot(next.transform, "EnemyShotgun", 12, false, battle);
            tutorial.OtherObj[9] = Node("WarningPoint", next.transform, 0, 0);
        }
        else
        {
            // The position in this array is the house index passed to Level. Houses are added to
            // AllHouses in the same order, so the zone named "2" in C2 leads to AllHouses[2].
            string[] houses = { "A1", "B3", "C2", "D4" };
            // Columns form the outer loop, so AllLevels runs A1, A2, A3, A4, B1 and so on. Box (c,
            // r) is at index 4c + r; for example, C2 is 4 * 2 + 1 = 9.
            for (int c = 0; c < 4; c++)
                for (int r = 0; r < 4; r++)
                {
                    string name = BoxName(c, r);
                    // The left and right neighbours change the column, and the doors change the
                    // row. Column A has no left neighbour and column D has no right one, and those
                    // sides get walls.
                    manager.AllLevels.Add(Level(name, world, c > 0 ? BoxName(c - 1, r) : null, c < 3 ? BoxName(c + 1, r) : null,
                        new[] { r > 0 ? BoxName(c, r - 1) : null, r < 3 ? BoxName(c, r + 1) : null }, System.Array.IndexOf(houses, name)));
                }
            foreach (string level in houses) manager.AllHouses.Add(House(world, level));
        }

        // The player, tagged "Player" under a parent
        var player = Node("Player", Node("PlayerRoot", null).transform, 0, -0.5f);
        player.tag = "Player";
        Character(player);
        var controller = player.AddComponent<PlayerController>();
        // The player fires the same bullet prefabs as the bots.
        controller.Bullet = battle.Bullet;
        controller.BulletShotgun = battle.BulletShotgun;
        var playerHand = Node("Hand", player.transform, -0.5f, 0.3f).transform;
        // The player's held weapons follow the same index order as the bots' weapons and Pickups.
        controller.AllWeapons = Enumerable.Range(0, WeaponStats.Length).Select(i => HeldWeapon(i, playerHand)).ToList();
        controller.HitCollider = HitBox("Hit", player.transform, 10, 20, true);
        controller.HitWeaponCollider = HitBox("HitWeapon", player.transform, 20, 35, true);
        var skinRoot = Node("Skins", player.transform).transform;
        // Ten inactive skins, Skin0 to Skin9.
        controller.Skins = Enumerable.Range(0, 10).Select(i => Node("Skin" + i, skinRoot, 0, 0, false)).ToArray();
        controller.EyesObj = Node("Eyes", player.transform);

        // The camera rig: child 0 the camera
        var rig = Node("CameraRig", null, 0, 1);
        rig.AddComponent<CameraManager>();
        var cameraObj = Node("Main Camera", rig.transform, 0, 0);
        cameraObj.tag = "MainCamera";
        // Screen.width and Screen.height are integers. Without the cast, 1920 / 1080 would give an
        // aspect of 1 instead of about 1.78.
        cameraObj.AddComponent<Camera>().aspect = (float)Screen.width / Screen.height;

        // The HUD comes last because it writes into the manager, the ads runner, the player
        // controller and the tutorial's OtherObj, all of which must already exist.
        BuildHud(manager, ads, controller, tutorial);
    }

    static void BuildHud(GameManager manager, Admob_Runner ads, PlayerController controller, TutorialManager tutorial)
    {
        var canvas = Ui("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var root = canvas.transform;
        ads.MainCanvas = (RectTransform)root;
        manager.BluePanel = Picture("BluePanel", root);
        // The blue panel starts fully transparent.
        manager.BluePanel.color = new Color(0.2f, 0.4f, 1, 0);
        manager.UiTimer = Label("Timer", root);
        manager.UiTimer.gameObject.AddComponent<Animator>();
        manager.CountKillsText = Label("Kills", root);
        manager.GeneralCountPlayersText = Label("Players", root);
        // The travel buttons, their holder and the three arrows all start inactive.
        var travel = Ui("TravelButtons", root, 0, 0, false).transform;
        manager.TravelButton = Ui("TravelButton", travel, 0, 0, false);
        manager.TravelButtonHouse = Ui("TravelButtonHouse", travel, 0, 0, false);
        manager.ArrowsPath = new[] { "ArrowLeft", "ArrowRight", "ArrowTarget" }.Select(n => Picture(n, root, Blank(n), 0, 0, false).gameObject).ToArray();
        // The death panel holds a flag picture and a nickname label.
        manager.DeadInfoObj = Ui("DeadInfo", root, 0, 0, false);
        var deadPanel = Ui("Panel", manager.DeadInfoObj.transform).transform;
        Picture("Flag", deadPanel);
        Label("Nickname", deadPanel);

        manager.InputPlayer = Ui("Joysticks", root);
        foreach (string name in new[] { "MoveJoystick", "AttackJoystick" })
        {
            // The move stick sits at x -700 and the attack stick at x 700, both at y -300 and 200
            // by 200. Each has a Knob child.
            var stick = Picture(name, manager.InputPlayer.transform, Blank("joystick"), name == "MoveJoystick" ? -700 : 700, -300);
            stick.rectTransform.sizeDelta = new Vector2(200, 200);
            Picture("Knob", stick.transform, Blank("knob"));
            // Only the attack stick is flagged as the right joystick. The touch, drag and release
            // commands find these objects by name.
            stick.gameObject.AddComponent<VirtualJoystick>().isRightJoystick = name == "AttackJoystick";
        }
        manager.AllButtonsUi = Ui("Buttons", root);
        // The heal group is active only in Game. In Tutorial it starts hidden along with its
        // button and hint.
        var heal = Ui("HealGroup", manager.AllButtonsUi.transform, 0, 0, tutorial == null);
        controller.ButtonHealth = Ui("ButtonHealth", heal.transform, 0, 0, false);

        // The map: a 4 x 4 grid of boxes, each with its dot as child 0
        var map = Ui("Map", root);
        var mapManager = map.AddComponent<MapManager>();
        var path = map.AddComponent<PathManager>();
        for (int c = 0; c < 4; c++)
            for (int r = 0; r < 4; r++)
            {
                // A box's image goes at x = -32 + 4c and y = -3 - 4r. For example, C2 (c 2, r 1)
                // lands at (-24, -7), so columns run to the right and rows run downward.
                var box = Picture(BoxName(c, r), map.transform, null, -32 + 4 * c, -3 - 4 * r);
                box.gameObject.AddComponent<Animator>();
                box.gameObject.AddComponent<NeighborManager>();
                // Each box's dot is child 0 and starts inactive.
                Picture("Dot", box.transform, Blank("dot"), 0, 0, false);
                // ContainerBox gets the boxes in the same column-major order as AllLevels, so both
                // hold box (c, r) at index 4c + r.
                path.ContainerBox.Add(box.gameObject);
            }
        // Two boxes are neighbours when their letters and digits differ by 1 in total. B2 gets A2,
        // C2, B1 and B3. A box never lists itself (distance 0), and diagonals have distance 2. The
        // test depends on every name being exactly two characters.
        foreach (GameObject box in path.ContainerBox)
            box.GetComponent<NeighborManager>().Neighbor = path.ContainerBox.Where(other =>
                System.Math.Abs(other.name[0] - box.name[0]) + System.Math.Abs(other.name[1] - box.name[1]) == 1).ToList();
        // The target marker starts hidden; the player marker is shown.
        mapManager.ImageTarget = Picture("Target", map.transform, Blank("target"), 0, 0, false);
        mapManager.ImagePlayer = Picture("PlayerMark", map.transform, Blank("player"));

        manager.GameOverWindow = Ui("GameOverWindow", root, 0, 0, false);
        manager.Nickname = Label("Nickname", manager.GameOverWindow.transform);
        manager.Title = Label("Title", manager.GameOverWindow.transform);
        manager.NumberTop = Label("Place", manager.GameOverWindow.transform);
        manager.CountKillsGameOver = Label("Kills", manager.GameOverWindow.transform);
        manager.RewardCoin = Label("RewardCoin", manager.GameOverWindow.transform);
        manager.VideoRewardedButton = Ui("VideoRewardButton", manager.GameOverWindow.transform);
        manager.SettingWindows = Window("SettingWindow", root);
        // The ad image sits 500 below the centre, starts inactive, and has an AdIcon child.
        ads.ImageADS = (RectTransform)Ui("ImageADS", root, 0, -500, false).transform;
        Ui("AdIcon", ads.ImageADS);

        // This tutorial UI is only built for the Tutorial scene.
        if (tutorial != null)
        {
            tutorial.TutorialObj = Ui("TutorialWindow", root, 0, 0, false);
            tutorial.TutorialText = Label("TutorialText", tutorial.TutorialObj.transform);
            tutorial.OtherObj[1] = Ui("MapHint", map.transform, 0, 0, false);
            // Slot 5 is the same object as the player's heal button.
            tutorial.OtherObj[5] = controller.ButtonHealth;
            // The hint starts active, but its HealGroup parent is inactive in Tutorial, so the
            // hint stays hidden until the group is shown.
            tutorial.OtherObj[6] = Ui("HealHint", heal.transform);
            // A point on the map, in box B1: the tutorial's next target.
            tutorial.OtherObj[7] = Ui("NextPoint", map.transform, -28, -3);
        }
        // Created last so that it is the canvas's last child and is drawn over everything else. It
        // starts active.
        manager.BlackPanel = Window("BlackPanel", root, true).GetComponent<Animator>();
    }
}
