/*
 * Drives the game end to end through the Game harness: each test opens a Game in a using block,
 * seeds saved data through Save or PlayerPrefs, and sends text commands through Do (click, type,
 * wait, menu). It then reads results back through the static helpers imported from Game, such as
 * Data, Text, Shown, Count and State. Restart reloads the game so that saved data is read again
 * and merged. Each fact checks a single area: money text, upgrade costs, gift codes, ball creation
 * and splitting, the speed limit, save merging, state changes, revives and unlocks.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using Mode = GameManager.ProgramRunMode;

/// <summary>The rules that the game rests on, related cases grouped.</summary>
public class Rules
{
    [Fact]
    public void MoneyShow_NumberBigToString_Units()
    {
        // 999 is printed as a plain number. From 1000 up, each step shown is a factor of 1000
        // printed with two decimals and a unit letter.
        Assert.Equal("999", MoneyShow.NumberBigToString(999));
        Assert.Equal("1.00K", MoneyShow.NumberBigToString(1000));
        Assert.Equal("1.00G", MoneyShow.NumberBigToString(1000000000UL));
        Assert.Equal("1.00T", MoneyShow.NumberBigToString(1000000000000UL));
        Assert.Equal("1.00P", MoneyShow.NumberBigToString(1000000000000000UL));
        Assert.Equal("1.00E", MoneyShow.NumberBigToString(1000000000000000000UL));
    }

    [Fact]
    public void D_Menu_CostChainGrowsAndRefusesShortCoins()
    {
        using var g = new Game();
        // Sets level 31, cost 100 and 108 coins in one tuple assignment, so the single purchase
        // below uses exactly these values.
        g.Save(d => (d.Level_FireSpeed, d.CostMoney_FireSpeed, d.money) = (31, 100, 108));
        g.Do("click UpFireSpeed/Button");
        // After the purchase, money falls from 108 to 0, the level rises to 32 and the stored cost
        // reads 108, while the cost label shows 117.
        Assert.Equal(0UL, Data.money);
        Assert.Equal((32, 108), (Data.Level_FireSpeed, Data.CostMoney_FireSpeed));
        Assert.Equal("117", Text("UpFireSpeed/Cost"));
        // With no coins left, a second click changes neither the level nor the cost.
        g.Do("click UpFireSpeed/Button");
        Assert.Equal((32, 108, 3), (Data.Level_FireSpeed, Data.CostMoney_FireSpeed, Data.FireSpeed));
    }

    [Fact]
    public void CodeGiftLocal_RefusesWrongLengthHeadAndNumber()
    {
        using var g = new Game();
        g.Do("click Skins");
        // Each code changes one thing from the accepted GIFTA10000: a length of nine or eleven, a
        // different head, a number below 10000 or at 20000, letters, or a sign. None of them
        // closes the panel or spawns a GiftInfo clone.
        foreach (var code in new[] { "GIFTA1234", "GIFTA123456", "GIFTB12345", "GIFTA09999", "GIFTA20000", "GIFTAabcde", "GIFTA-1234" })
        {
            g.Do("type PassWord " + code, "click PassWordTry");
            Assert.True(Shown("SkinPanel"));
            Assert.Equal(0, Count("GiftInfo(Clone)"));
        }
        Assert.False(Data.skinStrs[2].Enable);
        g.Do("type PassWord GIFTA10000", "click PassWordTry");
        Assert.True(Data.skinStrs[2].Enable);
    }

    [Fact]
    public void Creater_LevelTargetAndWeightedPick()
    {
        using var g = new Game();
        g.Save(d => (d.FireDamage, d.FireSpeed) = (2, 3));
        var creater = Creater.Instance;
        creater.HardLevel = 4;
        // The target is FireDamage * FireSpeed * HardLevel plus an offset: 2*3*4+30 = 54 at level
        // 4, and 2*3*6+40 = 76 at level 6.
        Assert.Equal(2 * 3 * 4 + 30, creater.LevelProcess.y);
        creater.HardLevel = 6;
        Assert.Equal(2 * 3 * 6 + 40, creater.LevelProcess.y);
        creater.HardLevel = 0;
        // 400 Create coroutines at HardLevel 0 all finish within 0.1 s. Level-2 balls must make up
        // between 18% and 32% of them, so roughly a quarter.
        for (int i = 0; i < 400; i++) creater.StartCoroutine(creater.Create());
        g.Do("wait 0.1");
        double big = creater.balls.Count(b => b.Level == 2) / (double)creater.balls.Count;
        Assert.Equal(400, creater.balls.Count);
        Assert.InRange(big, 0.18, 0.32);
    }

    [Fact]
    public void Ball_SplitsIntoHalvesAndBreaksOnALethalHit()
    {
        using var g = new Game();
        g.Do("click HelpEnd", "click Start", "wait 1.5");
        // Stops the creator so that only the balls made here exist.
        Creater.Instance.enabled = false;
        // 25 splits into two level-1 halves of 12 each, since the halving is integer. A source of
        // 1 still yields halves of 1, not 0.
        foreach (var (source, half) in new[] { (25UL, 12UL), (1UL, 1UL) })
        {
            Creater.Instance.ClearBalls();
            var ball = Creater.Instance.CreateIns();
            ball.Level = 2;
            ball.Number = ball.SourceNumber = source;
            g.Do("wait 0.3");
            ball.Damage((int)source);
            g.Do("wait 0.1");
            Assert.False(ball);
            var halves = Creater.Instance.balls;
            Assert.Equal(2, halves.Count);
            Assert.All(halves, b => Assert.Equal((half, half, 1, 1f), (b.SourceNumber, b.Number, b.Level, b.transform.localScale.x)));
            // A product below zero means the two halves move apart in x.
            Assert.True(halves[0].rigidbody2.velocity.x * halves[1].rigidbody2.velocity.x < 0);
        }
        var small = Creater.Instance.CreateIns();
        small.Number = 5;
        // A hit right after creation is ignored, even one larger than the number.
        small.Damage(9);
        Assert.Equal(5UL, small.Number);
        g.Do("wait 0.3");
        // After the 0.3 s wait, hits count: 5 - 4 leaves 1.
        small.Damage(4);
        Assert.Equal(1UL, small.Number);
        int before = Creater.Instance.balls.Count;
        // A lethal hit on this ball removes it without halves and leaves one smoke effect.
        small.Damage(1);
        g.Do("wait 0.1");
        Assert.False(small);
        Assert.Equal(before - 1, Creater.Instance.balls.Count);
        Assert.Equal(1, Count("Smoke(Clone)"));
    }

    [Fact]
    public void SpeedLimit_RaisesASlowLandingBall()
    {
        using var g = new Game();
        var ball = Creater.Instance.CreateIns();
        ball.transform.position = new Vector3(200, 160);
        ball.rigidbody2.velocity = new Vector2(0, -100);
        // Steps physics for at most 30 frames, stopping once the ball no longer moves down. The
        // landing speed must then be 900 to one decimal.
        for (int i = 0; i < 30 && ball.rigidbody2.velocity.y < 0; i++) Engine.Step();
        Assert.Equal(900, ball.rigidbody2.velocity.magnitude, 1);
    }

    [Fact]
    public void GameManager_SaveMergeAndOfflineCap()
    {
        using var g = new Game();
        // The saved JSON enables Scene2 and adds an unknown skin "Gone", and its last save time
        // lies 100 minutes back.
        PlayerPrefs.SetString("developData", "{\"MoneyP\":150,\"OffLineMoneyP\":50,\"skinStrs\":[{\"sceneName\":\"Scene2\",\"Enable\":true},{\"sceneName\":\"Gone\",\"Enable\":true}],"
            + "\"skinsWeaponStrs\":[{\"sceneName\":\"Weapon1\",\"Enable\":true}],\"LastGameDataTime\":\"" + DateTime.Now.AddMinutes(-100) + "\"}");
        g.Restart();
        // The merged list keeps the game's own three skins in order and takes Enable from the save
        // for known names. "Gone" is dropped, and skin text such as info comes from the game
        // rather than the save.
        Assert.Equal(new[] { ("Scene0", true), ("Scene1", false), ("Scene2", true) }, Data.skinStrs.Select(s => (s.sceneName, s.Enable)));
        Assert.Equal(new[] { true, true, false }, SkinsWeapon.Instance.skinsWeaponStrs.Select(s => s.Enable));
        Assert.Equal("默认主题", Data.skinStrs[0].info);
        Assert.Equal(75u, OffLineGot.Instance.add);
        g.Do("menu GameManager SetDaTime");
        g.Restart();
        Assert.Equal(270u, OffLineGot.Instance.add);
        g.Do("click C");
        // A save only 30 seconds old brings up no offline panel on restart.
        Data.LastGameDataTime = DateTime.Now.AddSeconds(-30).ToString();
        GameManager.Instance.SaveData(false);
        g.Restart();
        Assert.False(Shown("OffLine"));
    }

    [Fact]
    public void ChangeState_IgnoresResultUnlessPlayingAndAClearResetsTries()
    {
        using var g = new Game();
        // A Result request outside play is ignored: the state stays Ready, the play count stays 0
        // and no result panel appears.
        GameManager.Instance.ChangeState(GameManager.GameState.Result);
        g.Do("wait 0.1");
        Assert.Equal(GameManager.GameState.Ready, State);
        Assert.Equal(0, Data.gamePlayCount);
        Assert.False(Shown("Result"));
        Data.TryMoreHelp = 2;
        g.Do("click HelpEnd", "click Start");
        // Making progress equal the target counts as a clear. Result then raises gameLevel to 1
        // and resets TryMoreHelp from 2 to 0.
        Creater.Instance.LevelProcessFact.x = Creater.Instance.LevelProcessFact.y;
        GameManager.Instance.ChangeState(GameManager.GameState.Result);
        Assert.Equal((1, 0), (Data.gameLevel, Data.TryMoreHelp));
    }

    [Fact]
    public void ReliveArea_OneReviveALevelAndTheNoAdBranches()
    {
        using var g = new Game();
        g.Do("click HelpEnd", "click Start");
        UntilHit();
        // The first revive in a level is used. A second hit in the same level then goes straight
        // to Result.
        g.Do("click Relive", "wait 4");
        UntilHit();
        g.Do("wait 0.1");
        Assert.Equal(GameManager.GameState.Result, State);
        // With either ad outcome, the relive panel stays open with time stopped, and after 5.5 s
        // the game moves to Result.
        foreach (var outcome in new[] { TJ.DevKit.EventType.没有广告, TJ.DevKit.EventType.不发奖励 })
        {
            g.Do("click Continue", "click Start");
            UntilHit();
            TJAds.RewardOutcome = outcome;
            g.Do("click Relive", "wait 0.1");
            Assert.True(ReliveArea.Instance.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            g.Do("wait 5.5");
            Assert.Equal(GameManager.GameState.Result, State);
        }
        // In development mode a hit goes straight to Result and never opens the relive panel.
        using var development = new Game(Mode.Game_Development);
        development.Do("click HelpEnd", "click Start");
        UntilHit();
        development.Do("wait 0.1");
        Assert.Equal(GameManager.GameState.Result, State);
        Assert.False(ReliveArea.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void UnLockManager_ThresholdsAndSkinsAlreadyUnlocked()
    {
        using var g = new Game();
        var unlock = UnLockManager.Instance;
        // Level -1 to 0 and a cost of 9 fall below the thresholds. Level 0 to 1 and a cost of 10
        // unlock skin 1 and weapon 1 and show both New markers.
        unlock.OnLevelChange(-1, 0);
        unlock.OnMoneyCost(9);
        Assert.False(Data.skinStrs[1].Enable || SkinsWeapon.Instance.skinsWeaponStrs[1].Enable);
        Assert.False(Shown("Skins/New") || Shown("Weapons/New"));
        unlock.OnLevelChange(0, 1);
        unlock.OnMoneyCost(10);
        Assert.True(Data.skinStrs[1].Enable && SkinsWeapon.Instance.skinsWeaponStrs[1].Enable);
        Assert.True(Shown("Skins/New") && Shown("Weapons/New"));
        // Opening and closing Skins clears its New marker. The checks return false for items
        // already enabled and true for skin 2, which is still locked.
        g.Do("click Skins", "click Close");
        Assert.False(unlock.CheckSkinOn("Scene1"));
        Assert.False(unlock.CheckSkinWeaponOn(SkinsWeapon.Instance.skinsWeaponStrs[0]));
        Assert.False(Shown("Skins/New"));
        Assert.True(unlock.CheckSkinOn(Data.skinStrs[2]));
    }
}
