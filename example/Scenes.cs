/*
 * Builds every scene in code and registers the builders in Engine.Scenes by name. Register must
 * run before Start, because each game scene reads the static Mode when it is built; Start then
 * loads Themes[0] and steps frames until GameManager reports InitFinish. BuildGame assembles the
 * managers, the canvas UI, the physics world and the menu, with helpers that make inactive
 * templates (ball, gift, smoke, bullet, warning, tile) handed to components as prefabs. Obj,
 * Label, Img and Btn create each object, parented, placed in local pixels and given a placeholder
 * sprite or listeners. BuildSkinsWeapon makes the weapon list, each weapon with an inactive craft
 * of its own.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Effect;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from the project's own components with plain settings, as the engine's scene
/// files would: one game scene for each theme, and "SkinsWeapon", which GameManager loads beside it.
/// The art is blank placeholder sprites; positions are screen pixels (720 x 1280).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Index i builds the scene named Themes[i]; Theme also takes its scene names and sprite names
    /// from here.
    /// </summary>
    public static readonly string[] Themes = { "Scene0", "Scene1", "Scene2" };
    public static GameManager.ProgramRunMode Mode;

    public static void Register(GameManager.ProgramRunMode mode)
    {
        Mode = mode;
        for (int i = 0; i < Themes.Length; i++)
        {
            // A fresh copy on each pass: lambdas capture variables, and the loop's i ends at 3, so
            // capturing i itself would make every scene call BuildGame(3).
            int theme = i;
            Engine.Scenes[Themes[i]] = () => BuildGame(theme);
        }
        // Only the builder is registered here; the weapon list is built when "SkinsWeapon" is
        // loaded.
        Engine.Scenes["SkinsWeapon"] = BuildSkinsWeapon;
    }

    /// <summary>Loads the first theme and lets frames pass until the ready screen shows, before any tap.</summary>
    public static void Start()
    {
        Engine.LoadScene(Themes[0]);
        // Gives up after 300 frames even if InitFinish never becomes true, so Start always
        // returns; the extra Step runs one more frame once the flag is seen.
        for (int i = 0; i < 300 && !SingleMono<GameManager>.Instance.InitFinish; i++) Engine.Step();
        Engine.Step();
    }

    static void BuildGame(int theme)
    {
        // Gravity is given in the same pixel units as the positions, and each game scene build
        // sets it again.
        Physics2D.gravity = new Vector2(0, -800);
        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.gameObject.AddComponent<AudioSource>();
        // Read from the static that Register sets, so a scene built before Register would get the
        // enum's default.
        gm.programRunMode = Mode;
        // Three themes, only the first enabled at start.
        gm.developData = new GameManager.DevelopStr
        {
            skinStrs = new[] { Theme(0, true, "默认主题"), Theme(1, false, "通过第1关解锁"), Theme(2, false, "礼包码或好评解锁") },
        };
        Obj("AudioManager").AddComponent<AudioManager>().gameObject.AddComponent<AudioSource>();
        Obj("IconsManager").AddComponent<IconsManager>().ListIcons = new List<Sprite> { Blank("Icon0"), Blank("Icon1"), Blank("Icon2") };
        var ads = Obj("ADS").AddComponent<ADS>();
        // The listener fetches ADS through Instance at click time rather than using the ads local
        // made above.
        ads.icon = Btn("AdIcon", ads.transform, null, 650, 1180, () => SingleMono<ADS>.Instance.Click()).GetComponent<Image>();
        // At the centre of the 720 x 1280 screen.
        Obj("Main Camera", null, 360, 640).AddComponent<SmoothMouseLook>();

        var canvas = Obj("Canvas").AddComponent<Canvas>().transform;
        var sizeHelper = Obj("SizeHelper", canvas).AddComponent<SizeHelper>();
        sizeHelper.One = Obj("One", sizeHelper.transform, 10, 0).transform;
        // Scene1 unlocks on reaching level 1, and Weapon1 once total spending reaches 10; both
        // names are built in this class by Theme and Weapon.
        Obj("UnLockManager", canvas).AddComponent<UnLockManager>().unLockStrs = new[]
        {
            new UnLockManager.UnLockStr { sceneName = "Scene1", level = 1 },
            new UnLockManager.UnLockStr { sceneName = "Weapon1", weapon = true, moneyCost = 10 },
        };
        var sky = Obj("Sky", canvas).AddComponent<SkyControl>();
        sky.moveSpeed = new Vector2(0, -100);
        sky.maxDis = -50;
        // The two sky pieces start 5000 apart, at y 640 and 5640.
        sky.targets = new[] { Img("Sky0", sky.transform, 360, 640).transform, Img("Sky1", sky.transform, 360, 5640).transform };
        // The theme index is used only here: theme 1 gives both pieces a sprite made from
        // "Scene1Sky".
        foreach (var piece in sky.targets) piece.GetComponent<Image>().sprite = Blank(Themes[theme] + "Sky");

        var world = Obj("Shock", canvas);
        world.AddComponent<Animator>();
        world.AddComponent<ShockManager>();
        var creater = BuildCreater(world.transform);
        var ground = Obj("Ground", world.transform, 360, -100);
        // Centred at y -100 and 400 tall, so its top face lies at y 100 in the parent's space.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(2000, 400);
        ground.AddComponent<LandShock>().CollisionEffect = SmokeTemplate("Dust", ground.transform, 3);
        var limit = ground.AddComponent<SpeedLimit>();
        // Both bounds are switched on, with 90 as the minimum and 130 as the maximum.
        limit.limitMin = limit.limitMax = true;
        limit.minSpeed = 90;
        limit.maxSpeed = 130;
        // Walls 400 wide centred at x -200 and 920 have inner faces at x 0 and 720, the left and
        // right screen edges.
        Obj("WallL", world.transform, -200, 640).AddComponent<BoxCollider2D>().size = new Vector2(400, 4000);
        Obj("WallR", world.transform, 920, 640).AddComponent<BoxCollider2D>().size = new Vector2(400, 4000);
        // Centred at 1480 and 400 tall, so its lower face is at 1280, the top of the screen.
        var top = Obj("Top", world.transform, 360, 1480);
        top.tag = "Edge";
        top.AddComponent<BoxCollider2D>().size = new Vector2(2000, 400);
        // The main craft gets an active bullet template parented under Creater; a weapon's craft
        // gets its own inactive one as a child (see Craft).
        Craft("Player", world.transform, 90, BulletTemplate(creater.transform, 90, true), true);

        BuildMenu(canvas);
        var money = Obj("Money", canvas, 100, 1240);
        money.AddComponent<Animator>();
        Label("Text", money.transform, "0");
        money.AddComponent<MoneyShow>().centerPos = Obj("Center", money.transform).transform;

        var off = Obj("OffLine", canvas, 360, 640).AddComponent<OffLineGot>();
        off.money = Label("Money", off.transform, "0", 0, 100);
        // C has no label, while X2 gets an empty one, because Btn adds a Text child whenever the
        // label is not null.
        off.C = Btn("C", off.transform, null, -150, -100);
        off.X2 = Btn("X2", off.transform, "", 150, -100);

        var gold = Obj("GoldGot", canvas, 360, 640).AddComponent<GoldGot>();
        // The coin is an inactive image template; LD and RU sit at (-300, -300) and (300, 300)
        // from GoldGot's origin.
        gold.insStrs = new[] { new GoldGot.InsStr { prefab = Img("Coin", gold.transform, 0, 0, false), count = 20 } };
        gold.LD = Obj("LD", gold.transform, -300, -300).transform;
        gold.RU = Obj("RU", gold.transform, 300, 300).transform;

        var relive = Obj("ReliveArea", canvas, 360, 640).AddComponent<ReliveArea>();
        relive.imageProcess = Img("Countdown", relive.transform, 0, 200);
        // The empty label gives this button the Text child that the next line hands to TimerDown;
        // with null there would be none to find.
        var reliveButton = Btn("Relive", relive.transform, "", 0, 0, relive.ToWaitAlive);
        reliveButton.gameObject.AddComponent<TimerDown>().txt = reliveButton.GetComponentInChildren<Text>(true);
        Btn("GiveUp", relive.transform, null, 0, -200, relive.GiveUp);
    }

    static Creater BuildCreater(Transform world)
    {
        var creater = Obj("Creater", world).AddComponent<Creater>();
        // Two tiers with HardLevel 0 and 5, while hardLevel itself starts at 3.
        creater.hardLevel = 3;
        creater.hardInfos = new[]
        {
            new Creater.HardInfo { HardLevel = 0, FinishHpFixed = 30, createStrs = new[] { 3, 1 }, HpA = new Vector3(3, 1), HpB = new Vector3(7, 2), SizeAllMaxInGame = new Vector3(2, 0.2f), CreateDelta = 2f },
            new Creater.HardInfo { HardLevel = 5, FinishHpFixed = 40, createStrs = new[] { 1, 1 }, HpA = new Vector3(5, 2), HpB = new Vector3(10, 3), SizeAllMaxInGame = new Vector3(3, 0.2f), CreateDelta = 1.5f },
        };
        // Left points at x 80 and right points at x 640, each pair at y 950 and 1100 in Creater's
        // space.
        creater.LA = Obj("LA", creater.transform, 80, 950).transform;
        creater.LB = Obj("LB", creater.transform, 80, 1100).transform;
        creater.RA = Obj("RA", creater.transform, 640, 950).transform;
        creater.RB = Obj("RB", creater.transform, 640, 1100).transform;
        creater.waringTime = 1f;
        creater.floatTime = 1f;
        creater.floatGravityScale = 0.2f;
        creater.ballInitForce = 15;
        // An inactive warning template holding an icon and a "!" label.
        var warning = Obj("Warning", creater.transform, 0, 0, false);
        Img("Icon", warning.transform);
        Label("Text", warning.transform, "!");
        creater.WaringInfo = warning;

        // The inactive ball template; everything built under it below (image, label, gift, boom,
        // smoke) belongs to it when it is handed to Creater as ballPrefab.
        var ball = Obj("Ball", creater.transform, 360, 1400, false);
        ball.tag = "Ball";
        ball.AddComponent<Animator>();
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 40;
        var image = Img("Image", ball.transform);
        Label("Text", ball.transform, "1");
        var colors = ball.AddComponent<RandomColor>();
        colors.targets = new[] { image };
        colors.colors = new[] { new Color(1, 0.4f, 0.4f), new Color(0.4f, 0.8f, 1), new Color(1, 0.8f, 0.2f), new Color(0.5f, 1, 0.5f) };
        var b = ball.AddComponent<Ball>();
        b.images = new[] { image };
        // Two size steps: level 1 with Size 1 and level 2 with Size 1.5.
        b.sizeLevels = new[] { new Ball.SizeLevel { Level = 1, Size = 1 }, new Ball.SizeLevel { Level = 2, Size = 1.5f } };
        b.splitForceA = new Vector2(10, 30);
        b.splitForceB = new Vector2(20, 50);
        b.dropForce = 20;
        // The first entry keeps every field at its default; the second sets offset 5, p 2 and an
        // orange colour.
        b.hardWithColors = new[] { new Ball.HardWithColor(), new Ball.HardWithColor { offset = 5, p = 2, color = new Color(1, 0.5f, 0) } };
        b.gift = BuildGift(ball.transform);
        var boom = Obj("Boom", ball.transform, 0, 0, false).AddComponent<Boom>();
        var bars = Obj("Bars", boom.transform);
        for (int i = 0; i < 3; i++)
        {
            // Three 60 x 6 bars stacked 20 apart, at y 0, 20 and 40.
            var bar = Img("Bar" + i, bars.transform, 0, 20 * i);
            bar.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 6);
            bar.gameObject.AddComponent<BoomShrink>();
        }
        boom.Cicles = new[] { Img("Circle0", boom.transform).transform, Img("Circle1", boom.transform).transform };
        Img("Flash", boom.transform);
        Img("Blocks", boom.transform);
        b.OnSplit = boom;
        // The drop smoke gets five blocks, against the ground dust's three.
        b.OnDrop = SmokeTemplate("Smoke", ball.transform, 5).GetComponent<Smoke>();
        creater.ballPrefab = ball;
        return creater;
    }

    static Gift BuildGift(Transform ball)
    {
        var go = Obj("Gift", ball, 0, 0, false);
        go.tag = "Gift";
        go.AddComponent<Image>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 20;
        var gift = go.AddComponent<Gift>();
        // A single entry with Per 0 and amounts 1, 2 and 5; the three sprites below carry the same
        // numbers in their names.
        gift.withMoney = new[] { new Gift.PerWithMoney { Per = 0, Moneys = new[] { 1, 2, 5 } } };
        gift.colors = new[] { Blank("Gift1"), Blank("Gift2"), Blank("Gift5") };
        var number = Obj("MoneyNumber", go.transform, 0, 0, false);
        Label("Text", number.transform, "");
        // A block-less Smoke takes the floating number away after a second.
        var fade = number.AddComponent<Smoke>();
        fade.BlockCount = 0;
        fade.DestroyTime = 1f;
        gift.MoneyNumber = number;
        return gift;
    }

    static GameObject SmokeTemplate(string name, Transform parent, int blocks)
    {
        // Made inactive, with an inactive Block image as the prefab that the Smoke receives.
        var go = Obj(name, parent, 0, 0, false);
        var smoke = go.AddComponent<Smoke>();
        smoke.BlockCount = blocks;
        smoke.BlockPrefab = Img("Block", go.transform, 0, 0, false).gameObject;
        return go;
    }

    static Bullet BulletTemplate(Transform parent, float speed, bool active)
    {
        var go = Obj("Bullet", parent, 360, -1000, active);
        go.AddComponent<Image>();
        // Gravity scale 0 leaves the set speed as the only motion, and the trigger collider
        // reports overlaps without pushing.
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        var collider = go.AddComponent<CircleCollider2D>();
        collider.radius = 10;
        collider.isTrigger = true;
        var bullet = go.AddComponent<Bullet>();
        // Speed points along +y, upward in these screen coordinates.
        bullet.speed = new Vector2(0, speed);
        return bullet;
    }

    /// <summary>The craft; a weapon's craft is an inactive template with a bullet template of its own.</summary>
    static Player Craft(string name, Transform parent, float bulletSpeed, Bullet bullet, bool active)
    {
        // Each craft sits at (360, 150) in its parent's space.
        var go = Obj(name, parent, 360, 150, active);
        go.AddComponent<Animator>();
        var collider = go.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(100, 60);
        collider.isTrigger = true;
        var player = go.AddComponent<Player>();
        var body = Img("Body", go.transform);
        body.gameObject.AddComponent<FighterControl>().ro = new Vector3(0, 0, 10);
        player.WheelL = Img("WheelL", go.transform, -35, -25).gameObject.AddComponent<PlayerWheel>();
        player.WheelR = Img("WheelR", go.transform, 35, -25).gameObject.AddComponent<PlayerWheel>();
        player.offsetA = Obj("OffsetA", go.transform, -15, 0).transform;
        player.offsetB = Obj("OffsetB", go.transform, 15, 0).transform;
        player.FirePoint = Obj("FirePoint", go.transform, 0, 40).transform;
        // A given template is used as it is; null builds an inactive bullet as this craft's child,
        // with the given speed.
        player.bullet = bullet ?? BulletTemplate(go.transform, bulletSpeed, false);
        // Both fields hold the same one-element array, so a write through either shows in the
        // other.
        player.reliveFlashTargets = player.beHitFlashTargets = new[] { body };
        player.reliveFlash = new Color(1, 1, 1, 0.3f);
        player.MoveEdgeDis = 6;
        player.MoveEdgeDisY = 10;
        player.autoShowSpeed = 200;
        return player;
    }

    static void BuildMenu(Transform canvas)
    {
        var go = Obj("Menu", canvas);
        go.AddComponent<Animator>();
        var menu = go.AddComponent<GameMenu>();
        menu.markReward = "Scene2";
        var level = Obj("Level", go.transform, 360, 1200);
        menu.LL = Label("LL", level.transform, "0", -300, 0);
        menu.LR = Label("LR", level.transform, "1", 300, 0);
        menu.scoreCur = Label("Score", level.transform, "", 0, 30);
        menu.Process = Obj("Process", level.transform).AddComponent<Slider>();
        menu.txtProgress = Label("Progress", level.transform, "0%", 0, -30);

        var ready = Obj("Ready", go.transform);
        // Declared first and assigned after: a lambda can't read a local inside that local's own
        // initializer, and this one reads startColor only when clicked, by which time it is set.
        UIHelpFunc startColor = null;
        // Listeners run in the order given: the colour change first, then GameStart.
        startColor = Btn("Start", ready.transform, null, 360, 450, () => startColor.SetImageColor("FFD700"), menu.GameStart).gameObject.AddComponent<UIHelpFunc>();
        Label("HighScore", ready.transform, "0", 360, 1000).gameObject.AddComponent<HighScore>();
        // Both voice buttons share one spot; VoiceOff starts hidden, and Voice keeps just one of
        // the two showing.
        menu.voiceOn = Btn("VoiceOn", ready.transform, null, 620, 1100, () => Voice(menu, true)).gameObject;
        menu.voiceOff = Btn("VoiceOff", ready.transform, null, 620, 1100, () => Voice(menu, false)).gameObject;
        menu.voiceOff.SetActive(false);
        var develop = BuildDevelop(ready.transform);

        // Result starts inactive; MenuAnimation, attached below, switches Ready and Result to
        // follow the game state on every frame.
        var result = Obj("Result", go.transform, 360, 640, false);
        var gr = result.AddComponent<GameResult>();
        menu.gameResult = gr;
        gr.score = Label("Score", result.transform, "", 0, 300);
        gr.score1 = Label("Score1", result.transform, "", 0, 250);
        gr.LL = Label("LL", result.transform, "", -300, 200);
        gr.LR = Label("LR", result.transform, "", 300, 200);
        gr.PercentFinish = Label("PercentFinish", result.transform, "", 0, 150);
        gr.Process = Obj("Process", result.transform).AddComponent<Slider>();
        gr.Up = Obj("Up", result.transform).transform;
        gr.Down = Obj("Down", result.transform).transform;
        gr.winPart = Obj("Win", result.transform);
        gr.failedPart = Obj("Failed", result.transform);
        gr.scoreMax = Label("ScoreMax", gr.failedPart.transform, "", 0, 100);
        Btn("Continue", result.transform, null, 0, -300, menu.GameReady);

        menu.NewPlayerHelp = Obj("Help", go.transform, 360, 640, false);
        // Each help panel's button calls its GameMenu method and then hides its own panel.
        Btn("HelpEnd", menu.NewPlayerHelp.transform, null, 0, -300, menu.NewPlayerHelpEnd, () => menu.NewPlayerHelp.SetActive(false));
        menu.NewPlayerMarking = Obj("Marking", go.transform, 360, 640, false);
        Btn("Rate", menu.NewPlayerMarking.transform, null, 0, -300, menu.Marking, () => menu.NewPlayerMarking.SetActive(false));
        var states = go.AddComponent<MenuAnimation>();
        states.ready = ready;
        states.result = result;

        var skinButton = Btn("Skins", ready.transform, null, 120, 700);
        var weaponButton = Btn("Weapons", ready.transform, null, 600, 700);
        // Each panel puts its label and "new" badge on the button passed in (see Panel), and
        // clicking that button shows the panel.
        var skins = Panel("SkinPanel", canvas, SkinSelect.SkinType.Skin, skinButton);
        var weapons = Panel("WeaponPanel", canvas, SkinSelect.SkinType.SkinWeapon, weaponButton);
        skinButton.onClick.AddListener(() => skins.gameObject.SetActive(true));
        weaponButton.onClick.AddListener(() => weapons.gameObject.SetActive(true));
        GameObject randomOn = null, randomOff = null;
        // The two random toggles share a spot; a click calls RandomSkinTrun with false or true,
        // hides the clicked button and shows the other, reading both locals only at click time.
        randomOn = Btn("RandomOff", skins.transform, null, -200, -400, () => skins.RandomSkinTrun(false), () => randomOn.SetActive(false), () => randomOff.SetActive(true)).gameObject;
        randomOff = Btn("RandomOn", skins.transform, null, -200, -400, () => skins.RandomSkinTrun(true), () => randomOff.SetActive(false), () => randomOn.SetActive(true)).gameObject;
        skins.randomSkinOn = randomOn;
        skins.randomSkinOff = randomOff;
        skins.passWord = Label("PassWord", skins.transform, "", 0, -500);
        Btn("PassWordTry", skins.transform, null, 200, -500, skins.PassWordTry);
        UnLockAll all = null;
        // The same self-reference pattern as the Start button: the lambda reads all only after it
        // is assigned.
        all = Btn("All", skins.transform, null, 200, -400, () => all.All()).gameObject.AddComponent<UnLockAll>();
        var code = skins.gameObject.AddComponent<CodeGiftLocal>();
        code.info = Obj("GiftInfo", skins.transform, 0, 0, false);
        Label("Text", code.info.transform, "");
        code.speedMove = 10;
        // One gift type, with head "GIFTA", a code range from 10000 to 19999, and Scene2 and
        // Weapon2 as its skin lists.
        code.giftTypes = new[] { new CodeGiftLocal.GiftType { head = "GIFTA", codeRangeA = 10000, codeRangeB = 19999, skins = new[] { "Scene2" }, skinsWeapon = new[] { "Weapon2" } } };
    }

    static void Voice(GameMenu menu, bool mute)
    {
        // With mute true, voice is turned off in both GameMenu and AudioManager; afterwards
        // voiceOn shows only while sound is on, so clicking VoiceOn mutes and swaps in VoiceOff.
        if (mute)
        {
            menu.VoiceOff();
            SingleMono<AudioManager>.Instance.VoiceOff();
        }
        else
        {
            menu.VoiceOn();
            SingleMono<AudioManager>.Instance.VoiceOn();
        }
        menu.voiceOn.SetActive(!mute);
        menu.voiceOff.SetActive(mute);
    }

    static D_Menu BuildDevelop(Transform ready)
    {
        var d = Obj("Develop", ready, 0, 250).AddComponent<D_Menu>();
        // names, up and byAds are parallel arrays: index 0 is FireSpeed, 1 FireDamage, 2 MoneyP
        // and 3 OffLineMoneyP, and the tuple assignments after the loop hand each column to D_Menu
        // in that same order.
        string[] names = { "FireSpeed", "FireDamage", "MoneyP", "OffLineMoneyP" };
        UnityAction[] up = { d.DevelopFireSpeed, d.DevelopFireDamage, d.DevelopMoneyP, d.DevelopOffLineMoneyP };
        UnityAction[] byAds = { d.DevelopFireSpeed_ByAds, d.DevelopFireDamage_ByAds, d.DevelopMoneyP_ByAds, d.DevelopOffLineMoneyP_ByAds };
        var rows = new GameObject[4];
        var values = new Text[4];
        var costs = new Text[4];
        var enough = new Animator[4];
        var lack = new Image[4];
        d.AdsButtons = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            // The rows sit 180 apart, at x 90, 270, 450 and 630.
            rows[i] = Obj("Up" + names[i], d.transform, 90 + 180 * i, 0);
            enough[i] = rows[i].AddComponent<Animator>();
            values[i] = Label("Value", rows[i].transform, "", 0, 50);
            costs[i] = Label("Cost", rows[i].transform, "", 0, 0);
            lack[i] = Img("MoneyLack", rows[i].transform);
            Btn("Button", rows[i].transform, null, 0, -50, up[i]);
            // The ad button shares the plain upgrade button's spot at y -50 and is kept in
            // AdsButtons.
            d.AdsButtons[i] = Btn("Ads" + names[i], rows[i].transform, null, 0, -50, byAds[i]);
        }
        (d.Button_FireSpeed, d.Button_FireDamage, d.Button_MoneyP, d.Button_OfflineMoneyP) = (rows[0], rows[1], rows[2], rows[3]);
        (d.FireSpeed, d.FireDamage, d.MoneyP, d.OffLineMoneyP) = (values[0], values[1], values[2], values[3]);
        (d.MoneyNext_FireSpeed, d.MoneyNext_FireDamage, d.MoneyNext_MoneyP, d.MoneyNext_OffLineMoneyP) = (costs[0], costs[1], costs[2], costs[3]);
        (d.MoneyEnough_FireSpeed, d.MoneyEnough_FireDamage, d.MoneyEnough_MoneyP, d.MoneyEnough_OffLineMoneyP) = (enough[0], enough[1], enough[2], enough[3]);
        (d.MoneyEnoughImg_FireSpeed, d.MoneyEnoughImg_FireDamage, d.MoneyEnoughImg_MoneyP, d.MoneyEnoughImg_OffLineMoneyP) = (lack[0], lack[1], lack[2], lack[3]);
        return d;
    }

    /// <summary>A SkinSelect panel: it hides itself in Awake; its button carries the "new" badge.</summary>
    static SkinSelect Panel(string name, Transform canvas, SkinSelect.SkinType type, Button button)
    {
        var go = Obj(name, canvas, 360, 640);
        var scroll = go.AddComponent<ScrollRect>();
        scroll.horizontalScrollbar = Obj("Scrollbar", go.transform).AddComponent<Scrollbar>();
        // A horizontal scrollbar with 3 steps; Prev and Next below pass 0 and 2 to Move.
        scroll.horizontalScrollbar.numberOfSteps = 3;
        var content = Obj("Content", go.transform);
        // The inactive tile template becomes skinPrefab; its button gets an empty label so that a
        // Text child exists.
        var tile = Obj("SkinTile", content.transform, 0, 0, false);
        Btn("Button", tile.transform, "", 0, -80);
        Img("Image", tile.transform);
        var select = go.AddComponent<SkinSelect>();
        select.skinType = type;
        select.skinPrefab = tile;
        select.countSkin = Label("Count", go.transform, "", 0, 300);
        select.unlockInfo = Label("UnlockInfo", go.transform, "", 0, 250);
        // The label and the badge hang on the opening button, not on the panel, and the badge
        // starts hidden.
        select.TxtSkinBtn = Label("Text", button.transform, "主题");
        select.NewSkinObj = Label("New", button.transform, "新", 40, 40).gameObject;
        select.NewSkinObj.SetActive(false);
        Btn("Prev", go.transform, null, -250, 0, () => select.Move(0));
        Btn("Next", go.transform, null, 250, 0, () => select.Move(2));
        Btn("Sure", go.transform, null, 0, -300, select.Sure);
        // Close only deactivates the panel; the opening button shows it again.
        Btn("Close", go.transform, null, 300, 500, () => go.SetActive(false));
        return select;
    }

    static void BuildSkinsWeapon()
    {
        var sw = Obj("SkinsWeapon").AddComponent<SkinsWeapon>();
        // Three weapons, only the first enabled; each gets an inactive craft under SkinsWeapon.
        sw.skinsWeaponStrs = new[] { Weapon(sw, 0, true, "默认武器"), Weapon(sw, 1, false, "累计花费10金币解锁"), Weapon(sw, 2, false, "礼包码解锁") };
    }

    static SkinsWeaponStr Weapon(SkinsWeapon sw, int index, bool enable, string info)
    {
        // GetUninitializedObject skips constructors and field initializers, so any field not set
        // on the next line keeps its zero or null default.
        var w = (SkinsWeaponStr)RuntimeHelpers.GetUninitializedObject(typeof(SkinsWeaponStr));
        (w.sceneName, w.Enable, w.info, w.sprite) = ("Weapon" + index, enable, info, Blank("Weapon" + index));
        // Bullet speed grows by 20 per index (90, 110, 130); null makes Craft build the bullet
        // template as the craft's own child.
        w.skinObj = Craft(w.sceneName, sw.transform, 90 + 20 * index, null, false).gameObject;
        return w;
    }

    static GameManager.SkinStr Theme(int index, bool enable, string info)
    {
        var s = (GameManager.SkinStr)RuntimeHelpers.GetUninitializedObject(typeof(GameManager.SkinStr));
        (s.sceneName, s.Enable, s.info, s.sprite) = (Themes[index], enable, info, Blank(Themes[index]));
        return s;
    }

    /// <summary>
    /// Each call makes a new placeholder sprite, so no two objects share one.
    /// </summary>
    static Sprite Blank(string name) => new Sprite(name);

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so x and y are local to the parent; with no
        // parent the object is a root.
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        // The active state is set last, and callers add their components to an object that is
        // already in that state.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        var label = Obj(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var image = Obj(name, parent, x, y, active).AddComponent<Image>();
        // Each image's sprite is named after its object, for example "Body" or "Coin".
        image.sprite = Blank(name);
        return image;
    }

    /// <summary>A button wired as the scene's persistent listeners would be; a label adds a Text child.</summary>
    static Button Btn(string name, Transform parent, string label, float x, float y, params UnityAction[] calls)
    {
        var button = Img(name, parent, x, y).gameObject.AddComponent<Button>();
        // Listeners are added in argument order and run in that order on a click.
        foreach (var call in calls) button.onClick.AddListener(call);
        // null adds no Text child, while an empty string adds one with no text.
        if (label != null) Label("Text", button.transform, label);
        return button;
    }
}
