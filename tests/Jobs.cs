/*
 * Drives the whole game through the Game harness, with one xUnit fact for each player or editor
 * action. Each test builds a Game, which resets the engine and points the save at a temporary
 * file. It then types commands such as click, wait, touch and menu and reads the outcome from UI
 * text, GameManager's progress data, the printed ad lines and the save. Game.Save edits progress,
 * saves and relaunches so a test can start from any state, and Restart checks that a change
 * survived a relaunch. Disposing each Game fails the test if any script logged an error.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Effect;
using Xunit;
using static Game;
using Mode = GameManager.ProgramRunMode;

/// <summary>One test for each thing a player or the editor does, through the start's scenes and commands.</summary>
public class Jobs
{
    /// <summary>
    /// On a fresh save, the ready screen is expected to show the starting upgrade values and costs,
    /// zero money and high score, and a level bar from 0 to 1.
    /// </summary>
    [Fact]
    public void StartAndReadyScreen()
    {
        using var g = new Game();
        string screen = g.Do("wait 2", "show");
        foreach (var line in new[] { "UpFireSpeed/Value: 2/s", "UpFireDamage/Value: 1", "UpMoneyP/Value: 100%", "UpOffLineMoneyP/Value: 100%",
            "UpFireSpeed/Cost: 1", "Money/Text: 0", "Ready/HighScore: 0", "Level/LL: 0", "Level/LR: 1", "[button] Canvas/Menu/Ready/Start" })
            Assert.Contains(line, screen);
        // The craft is expected to move on its own before a round, so two printouts half a second
        // apart differ, and it is already firing bullets.
        string first = g.Do("show Player");
        Assert.NotEqual(first, g.Do("wait 0.5", "show Player"));
        Assert.True(Count("Bullet(Clone)") > 0);
        // Ten seconds on the ready screen are expected to be enough for the developData key to be
        // written to the temporary save.
        g.Do("wait 10");
        Assert.Contains("developData", File.ReadAllText(PlayerPrefs.FilePath));
    }

    [Fact]
    public void PlayAndClearALevel()
    {
        using var g = new Game();
        // HelpEnd closes the first-launch help; a warning is expected for under 1.2 s, and then
        // the round's single ball appears.
        g.Do("click HelpEnd", "click Start", "wait 0.2");
        Assert.Equal(1, Count("Warning(Clone)"));
        g.Do("wait 1");
        Assert.Equal(0, Count("Warning(Clone)"));
        Assert.Single(Creater.Instance.balls);
        // The harness bot dodges and aims for up to 120 s, and level 0 is expected to be cleared
        // in that time rather than ending in a hit.
        g.Play(120);
        Assert.Equal(GameManager.GameState.Result, State);
        Assert.Equal("第0关通过", Text("PercentFinish"));
        Assert.Equal("98%", Text("Level/Progress"));
        g.Do("wait 1.5");
        Assert.True(Data.money > 0);
        Assert.Equal(1, Data.gameLevel);
        g.Do("click Continue");
        Assert.Equal(GameManager.GameState.Ready, State);
        // Restart proves the cleared level was saved, because the next round's label reads level
        // 1.
        g.Restart();
        g.Do("click Start");
        Assert.Equal("关卡:1", Text("Level/Score"));
    }

    [Fact]
    public void DieReviveOrGiveUp()
    {
        using var g = new Game();
        g.Do("click HelpEnd", "click Start");
        // UntilHit gives no input, so a ball is expected to reach the idle craft; the revive panel
        // then holds the time scale at 0.
        UntilHit();
        Assert.Equal(0f, Time.timeScale);
        g.Do("wait 0.1");
        Assert.Equal("复活\n3", Text("Relive/Text"));
        // The stub grants the reward at once, so reviving restores time, clears the balls and
        // keeps the round going.
        Assert.Contains("[ads] rewarded ad", g.Do("click Relive", "wait 0.1"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Creater.Instance.balls);
        Assert.Equal(GameManager.GameState.Playing, State);
        g.Do("wait 0.2");
        // After a revive, the craft's first flash target takes the reliveFlash colour at 0.2 s and
        // is white again by 3.7 s.
        Assert.Equal(Player.Instance.reliveFlash, Player.Instance.reliveFlashTargets[0].color);
        g.Do("wait 3.5");
        Assert.Equal(Color.white, Player.Instance.reliveFlashTargets[0].color);

        // The second half starts a fresh launch on the same save, and this time giving up instead
        // of reviving ends the round.
        g.Restart();
        g.Do("click Start");
        UntilHit();
        g.Do("wait 1", "click GiveUp", "wait 0.1");
        Assert.Equal(GameManager.GameState.Result, State);
        Assert.EndsWith("%已完成", Text("PercentFinish"));
        Assert.Matches("^(新纪录!|最高分:)", Text("ScoreMax"));
        // A give-up counts one try towards extra help, so the next round's target is 95% of the
        // level's; for example, a y of 200 becomes 190, compared to 3 decimals.
        Assert.Equal(1, Data.TryMoreHelp);
        g.Do("click Continue", "click Start");
        Assert.Equal(Creater.Instance.LevelProcess.y * 0.95f, Creater.Instance.LevelProcessFact.y, 3);
    }

    [Fact]
    public void UpgradeWithCoins()
    {
        using var g = new Game();
        // The 17 coins pay 1 each for the four first upgrades, which leaves 13, and fire speed
        // then costs 2.
        g.Save(d => d.money = 17);
        g.Do("click UpFireSpeed/Button", "click UpFireDamage/Button", "click UpMoneyP/Button", "click UpOffLineMoneyP/Button");
        Assert.Equal(new[] { "3/s", "2", "110%", "110%" }, new[] { "UpFireSpeed/Value", "UpFireDamage/Value", "UpMoneyP/Value", "UpOffLineMoneyP/Value" }.Select(Text));
        Assert.Equal(13UL, Data.money);
        Assert.Equal("2", Text("UpFireSpeed/Cost"));
        // Three more fire-speed upgrades spend 9 coins, 13 down to 4, and at that level the coin
        // button hides and the ad button takes its place.
        g.Do("click UpFireSpeed/Button", "click UpFireSpeed/Button", "click UpFireSpeed/Button");
        Assert.Equal(4UL, Data.money);
        Assert.False(Shown("UpFireSpeed/Button"));
        Assert.True(Shown("AdsFireSpeed"));
        g.Do("click UpFireDamage/Button", "click UpFireDamage/Button");
        Assert.Equal(2UL, Data.money);
        Assert.Equal("3", Text("UpFireDamage/Value"));
        // With 2 coins left, the damage upgrade is refused: value and money stay the same, the
        // shortage marker shows and the animator's MoneyEnough flag is false.
        g.Do("click UpFireDamage/Button", "wait 0.6");
        Assert.Equal("3", Text("UpFireDamage/Value"));
        Assert.Equal(2UL, Data.money);
        Assert.True(Shown("UpFireDamage/MoneyLack"));
        Assert.False(Commands.Find("UpFireDamage").GetComponent<Animator>().GetBool("MoneyEnough"));
    }

    [Fact]
    public void UpgradeByAd()
    {
        // In Game mode the button plays the stubbed rewarded ad, while Game_Development is
        // expected to upgrade without one; both modes leave money at 0.
        foreach (var mode in new[] { Mode.Game, Mode.Game_Development })
        {
            using var g = new Game(mode);
            g.Save(d => d.Level_FireSpeed = 5);
            string printed = g.Do("click AdsFireSpeed");
            Assert.Equal(mode == Mode.Game, printed.Contains("[ads] rewarded ad"));
            Assert.Equal(3, Data.FireSpeed);
            Assert.Equal("3/s", Text("UpFireSpeed/Value"));
            Assert.Equal(0, Data.CostMoney_FireSpeed);
            Assert.Equal(0UL, Data.money);
            Assert.False(Shown("AdsFireSpeed"));
        }
    }

    [Fact]
    public void OfflineEarnings()
    {
        using var g = new Game();
        // The SetDaTime editor menu followed by a relaunch is expected to open the offline panel
        // offering 360 coins.
        g.Do("menu GameManager SetDaTime");
        g.Restart();
        Assert.True(Shown("OffLine"));
        Assert.Equal("360", Text("OffLine/Money"));
        // Collecting with C spawns flying coins and adds exactly the 360 shown.
        g.Do("click C", "wait 0.1");
        Assert.False(Shown("OffLine"));
        Assert.True(Count("Coin(Clone)") > 0);
        Assert.Equal(360UL, Data.money);
        g.Do("menu GameManager SetDaTime");
        g.Restart();
        // The multiplier is read from the X2 label by stripping its prefix; after the ad, money is
        // 360 plus 360 times it (for 2, that gives 360 + 720 = 1080), and a relaunch shows it was
        // saved.
        uint times = uint.Parse(Text("X2/Text").Replace("收入X", ""));
        Assert.Contains("[ads] rewarded ad", g.Do("click X2"));
        Assert.Equal(360UL + 360 * times, Data.money);
        g.Restart();
        Assert.Equal(360UL + 360 * times, Data.money);
    }

    [Fact]
    public void Themes()
    {
        using var g = new Game();
        // With theme 1 unlocked through the save, the panel counts 2 of 3, and each of the three
        // tile buttons shows a different state.
        g.Save(d => d.skinStrs[1].Enable = true);
        g.Do("click Skins");
        Assert.Equal("2/3", Text("SkinPanel/Count"));
        Assert.Equal(new[] { "使用", "免费解锁", "礼包码或好评解锁" }, Commands.Objects().Where(o => o.name == "SkinTile(Clone)").Select(o => o.transform.Find("Button/Text").GetComponent<Text>().text));
        // Taking tile 1 through the rewarded ad is expected to load Scene1, stay in the ready
        // state and set the skin1 key to 1.
        Assert.Contains("[ads] rewarded ad", g.Do("click SkinTile(Clone)/Button 1", "wait 0.5"));
        Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.GameState.Ready, State);
        Assert.Equal(1, PlayerPrefs.GetInt("skin1", 0));
        g.Do("click Skins");
        Assert.Equal("使用中", Commands.Objects().Where(o => o.name == "SkinTile(Clone)").ElementAt(1).transform.Find("Button/Text").GetComponent<Text>().text);
        // Next then Prev returns to the first theme, and Sure applies it, so Scene0 loads again.
        g.Do("click Next", "click Prev", "click Sure", "wait 0.5");
        Assert.Equal("Scene0", SceneManager.GetActiveScene().name);
        // With random themes on, ending a round loads Scene1; that pick rests on the seed of 1
        // that Game sets.
        g.Do("click Skins", "click RandomOn", "click Close", "click Start");
        Assert.True(Data.randomSkin);
        UntilHit();
        g.Do("click GiveUp", "wait 0.1", "click Continue", "wait 0.5");
        Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WeaponSkins()
    {
        using var g = new Game();
        g.Save(d => SkinsWeapon.Instance.skinsWeaponStrs[1].Enable = true);
        g.Do("click Weapons");
        Assert.Equal(2, Commands.Objects().Count(o => o.name == "SkinTile(Clone)" && o.GetComponentInChildren<Button>().interactable));
        Vector3 before = Player.Instance.transform.position;
        // Choosing weapon 1 replaces the Player object with a Weapon1 clone at the same height and
        // within 40 units sideways, because the craft keeps moving; the choice is saved by name.
        g.Do("click SkinTile(Clone)/Button 1", "wait 0.2");
        Assert.Equal("Weapon1(Clone)", Player.Instance.name);
        Assert.Equal(1, Count("Weapon1(Clone)"));
        Assert.Equal(0, Count("Player"));
        Assert.Equal(before.y, Player.Instance.transform.position.y);
        Assert.InRange(Player.Instance.transform.position.x, before.x - 40, before.x + 40);
        Assert.Equal("Weapon1", Data.curSkinWeapon);
        g.Restart();
        g.Do("wait 0.2");
        Assert.Equal("Weapon1(Clone)", Player.Instance.name);
        g.Do("click Weapons");
        // Weapon 2 is still locked, so its tile offers no clickable button and the command prints
        // "no button".
        Assert.StartsWith("no button", g.Do("click SkinTile(Clone)/Button 2"));
    }

    [Fact]
    public void UnlocksByProgress()
    {
        using var g = new Game();
        g.Do("click HelpEnd", "click Start");
        // Clearing level 0 is expected to unlock theme 1 and to mark the Skins button as new until
        // the panel is opened.
        g.Play(120);
        Assert.True(Data.skinStrs[1].Enable);
        g.Do("click Continue");
        Assert.True(Shown("Skins/New"));
        Assert.Equal("", Text("Skins/Text"));
        g.Do("click Skins");
        Assert.False(Shown("Skins/New"));
        // Three fire-speed upgrades leave weapon 1 locked, and the fourth unlocks it and marks the
        // Weapons button as new.
        g.Save(d => d.money = 10);
        g.Do("click UpFireSpeed/Button", "click UpFireSpeed/Button", "click UpFireSpeed/Button");
        Assert.False(SkinsWeapon.Instance.skinsWeaponStrs[1].Enable);
        g.Do("click UpFireSpeed/Button");
        Assert.True(SkinsWeapon.Instance.skinsWeaponStrs[1].Enable);
        Assert.True(Shown("Weapons/New"));
    }

    [Fact]
    public void GiftCodes()
    {
        using var g = new Game();
        // One gift code unlocks theme 2 and weapon 2 together, closes the panel and shows a notice
        // for about a second.
        g.Do("click Skins", "type PassWord GIFTA12345", "click PassWordTry");
        Assert.Equal("获得皮肤:Scene2\n获得皮肤:Weapon2\n", Text("GiftInfo(Clone)/Text"));
        Assert.True(Data.skinStrs[2].Enable && SkinsWeapon.Instance.skinsWeaponStrs[2].Enable);
        Assert.False(Shown("SkinPanel"));
        g.Do("wait 1.1");
        Assert.Equal(0, Count("GiftInfo(Clone)"));
        // A second code of the same kind is refused with a notice.
        g.Do("click Skins", "type PassWord GIFTA19999", "click PassWordTry");
        Assert.Equal("已使用该类型礼包", Text("GiftInfo(Clone)/Text"));
    }

    [Fact]
    public void UnlockAll()
    {
        using var g = new Game();
        // The All button unlocks every theme and weapon and then hides itself, and the relaunch
        // shows both changes stayed.
        g.Do("click Skins", "click All");
        Assert.All(Data.skinStrs, s => Assert.True(s.Enable));
        Assert.All(SkinsWeapon.Instance.skinsWeaponStrs, s => Assert.True(s.Enable));
        Assert.False(Shown("All"));
        g.Restart();
        g.Do("click Skins");
        Assert.False(Shown("All"));
        Assert.Equal("3/3", Text("SkinPanel/Count"));
    }

    [Fact]
    public void Rating()
    {
        using var g = new Game();
        // With a saved play count of 3, the first new record is expected to bring up the rating
        // prompt on Continue.
        g.Save(d => d.gamePlayCount = 3);
        g.Do("click Start");
        // The bot plays only until some score is made, which keeps the round short and still beats
        // the record of 0.
        g.Play(60, () => Creater.Instance.LevelProcessFact.x > 0);
        UntilHit();
        g.Do("click GiveUp", "wait 0.1");
        Assert.StartsWith("新纪录!", Text("ScoreMax"));
        g.Do("click Continue");
        Assert.True(Shown("Marking"));
        g.Do("click Rate");
        Assert.False(Shown("Marking"));
        // Rating records hasMarking and grants theme 2, so a later record brings no prompt.
        Assert.True(Data.hasMarking && Data.skinStrs[2].Enable);
        g.Do("click Start");
        g.Play(60, () => Creater.Instance.LevelProcessFact.x > Data.MaxScore);
        UntilHit();
        g.Do("click GiveUp", "wait 0.1");
        Assert.StartsWith("新纪录!", Text("ScoreMax"));
        g.Do("click Continue");
        Assert.False(Shown("Marking"));
    }

    [Fact]
    public void Sound()
    {
        using var g = new Game();
        // Muting silences both audio sources, swaps the two buttons and is expected to survive a
        // relaunch.
        g.Do("click VoiceOn");
        Assert.True(GameManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal(0f, AudioManager.Instance.GetComponent<AudioSource>().volume);
        Assert.True(Shown("VoiceOff") && !Shown("VoiceOn"));
        g.Restart();
        Assert.True(Data.voiceMute && Shown("VoiceOff"));
        Assert.True(GameManager.Instance.GetComponent<AudioSource>().mute);
        g.Do("click VoiceOff");
        Assert.False(GameManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal(1f, AudioManager.Instance.GetComponent<AudioSource>().volume);
        Assert.True(Shown("VoiceOn") && !Data.voiceMute);
    }

    [Fact]
    public void NewPlayer()
    {
        using var g = new Game();
        Assert.True(Shown("Help"));
        g.Do("click HelpEnd");
        Assert.False(Shown("Help"));
        Assert.Equal(1, Data.gamePlayCount);
        // A saved play count of 2 skips the help; money is 1 after the relaunch and is expected to
        // become 2 once Scene1 loads.
        g.Save(d => d.gamePlayCount = 2);
        Assert.False(Shown("Help"));
        Assert.Equal(1UL, Data.money);
        g.Do("menu GameManager TTScene1", "wait 0.5");
        Assert.Equal(2UL, Data.money);
    }

    [Fact]
    public void CoinsAndScore()
    {
        using var g = new Game();
        g.Save(d => d.money = 1500);
        g.Do("wait 0.6");
        // Money is shown with two decimals and a K or M suffix: 1500 as 1.50K and 1234567 as
        // 1.23M.
        Assert.Equal("1.50K", Text("Money/Text"));
        // Setting Money directly makes the label count up: 0.3 s into a change from 1500 to 2500
        // it lies between 1.60K and 1.99K, and it reaches 2.50K by 1.1 s.
        Data.Money = 2500;
        g.Do("wait 0.3");
        Assert.InRange(float.Parse(Text("Money/Text").TrimEnd('K')), 1.6f, 1.99f);
        g.Do("wait 0.8");
        Assert.Equal("2.50K", Text("Money/Text"));
        Data.Money = 1234567;
        g.Do("wait 1.1");
        Assert.Equal("1.23M", Text("Money/Text"));
        Data.MaxScore = 2000;
        g.Do("wait 0.1");
        Assert.Equal("2.00K", Text("HighScore"));
    }

    [Fact]
    public void Ads()
    {
        // Game_SDKFunc is the mode that calls the ad stub, and its printed lines show which ads
        // were requested.
        using var g = new Game(Mode.Game_SDKFunc);
        Assert.Contains("[ads] banner shown", g.Do("click HelpEnd", "click Start"));
        UntilHit();
        Assert.Contains("[ads] banner removed", g.Do("click GiveUp", "wait 0.1"));
        // Interstitials come at intervals: none over Continue and three scene loads, one on the
        // fourth load, none on the next two, one on the load after that, and one on opening
        // Weapons.
        string readies = g.Do("click Continue", "menu GameManager TTScene1", "wait 0.5", "menu GameManager TTScene0", "wait 0.5", "menu GameManager TTScene1", "wait 0.5");
        Assert.DoesNotContain("interstitial", readies);
        Assert.Contains("[ads] interstitial shown", g.Do("menu GameManager TTScene0", "wait 0.5"));
        Assert.DoesNotContain("interstitial", g.Do("menu GameManager TTScene1", "wait 0.5", "menu GameManager TTScene0", "wait 0.5"));
        Assert.Contains("[ads] interstitial shown", g.Do("menu GameManager TTScene1", "wait 0.5"));
        Assert.Contains("[ads] interstitial shown", g.Do("click Weapons"));
        // A second Game resets the engine in plain mode, where no ad icon shows and no ad call is
        // printed.
        using var plain = new Game();
        Assert.False(Shown("AdIcon"));
        Assert.DoesNotContain("[ads]", plain.Do("click Start", "click Weapons"));
    }

    [Fact]
    public void EditorMenus()
    {
        using var g = new Game();
        // SetHardLevel jumps to level 3, GoldGot Show spawns coins, TTScene1 loads that scene and
        // ResetDevelopData removes the saved key.
        g.Do("menu Creater SetHardLevel");
        Assert.Equal(3, Data.gameLevel);
        g.Do("menu GoldGot Show", "wait 0.1");
        Assert.True(Count("Coin(Clone)") > 0);
        g.Do("menu GameManager TTScene1", "wait 0.5");
        Assert.Equal("Scene1", SceneManager.GetActiveScene().name);
        g.Do("menu GameManager ResetDevelopData");
        Assert.False(PlayerPrefs.HasKey("developData"));
    }

    [Fact]
    public void Effects()
    {
        using var g = new Game();
        var shock = ShockManager.Instance.GetComponent<Animator>();
        // Balls are made directly here; the level-2 ball numbered 20 is expected to be tinted
        // within 0.3 s.
        var big = Creater.Instance.CreateIns();
        big.Level = 2;
        big.Number = big.SourceNumber = 20;
        var small = Creater.Instance.CreateIns();
        g.Do("wait 0.3");
        Assert.NotEqual(big.images[0].color, Color.white);
        // Splitting leaves one Boom effect, which is gone by about 1.8 s, and fires ShockH.
        big.Split();
        g.Do("wait 0.1");
        Assert.Equal(1, Count("Boom(Clone)"));
        Assert.Equal("ShockH", shock.lastTrigger);
        // Dropping the small ball throws 5 block pieces more than 5 units from their parent, and
        // they are gone by 0.7 s.
        small.Drop();
        g.Do("wait 0.3");
        var blocks = Commands.Objects().Where(o => o.name == "Block(Clone)").ToList();
        Assert.Equal(5, blocks.Count);
        Assert.All(blocks, b => Assert.True((b.transform.position - b.transform.parent.position).magnitude > 5));
        g.Do("wait 0.4");
        Assert.Equal(0, Count("Block(Clone)"));
        g.Do("wait 1.3");
        Assert.Equal(0, Count("Boom(Clone)"));

        var ball = Creater.Instance.CreateIns();
        ball.Number = 25;
        g.Do("wait 0.3");
        ball.transform.position = new Vector3(200, 400);
        // The ball falls from y 400 at 2000 units/s and is stepped frame by frame until its number
        // changes; it is expected to go from 25 to 23, fire ShockV and move at 1300, to one
        // decimal.
        ball.rigidbody2.velocity = new Vector2(0, -2000);
        while (ball.Number == 25) Engine.Step();
        Assert.Equal(23UL, ball.Number);
        Assert.Equal("ShockV", shock.lastTrigger);
        Assert.Equal(1300, ball.rigidbody2.velocity.magnitude, 1);

        // Over 12 s the sky scrolls upward, the wheel and the fighter part turn, and a right drag
        // tilts the camera.
        float sky = Commands.Find("Sky0").transform.position.y;
        g.Do("wait 12");
        Assert.True(Commands.Find("Sky0").transform.position.y > sky);
        var wheel = Player.Instance.WheelL.transform.rotation;
        g.Do("wait 0.1");
        Assert.NotEqual(Quaternion.identity, Player.Instance.GetComponentInChildren<FighterControl>().transform.rotation);
        Assert.NotEqual(wheel, Player.Instance.WheelL.transform.rotation);
        var camera = Commands.Find("Main Camera").transform;
        g.Do("rdrag 5 3");
        Assert.NotEqual(Quaternion.identity, camera.rotation);
        // Pressing Start is expected to tint its image gold, with full red, 215/255 green and no
        // blue.
        g.Do("click Start");
        Assert.Equal(new Color(1, 215 / 255f, 0), Commands.Find("Start").GetComponent<Image>().color);
    }
}
