/*
 * Runs the revive countdown shown when the player dies. `Enter` pauses the game, with `timeScale`
 * set to 0, and starts `Process`. `Process` drains the `imageProcess` fill over `WaitDeathTime`
 * real seconds. `ToWaitAlive`, the revive request, holds the countdown while a rewarded ad is
 * resolved. The `playerState` field is shared between the two coroutines. On death the game moves
 * to the Result state. On revive the player is restored. `OnGameStart` grants one revive per
 * round.
 */
using System.Collections;
using System.Collections.Generic;
using TJ.DevKit;
using UnityEngine;
using UnityEngine.UI;
public class ReliveArea : SingleMono<ReliveArea>
{
    public Image imageProcess;
    public GameObject AdsNotReady;
    public int leftTryCount;
    public bool hasBenUseRelive = false;
    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Enter()
    {
        gameObject.SetActive(true);
        StartCoroutine(Process());

    }
    void Exit()
    {
        gameObject.SetActive(false);
        // The restore runs on `GameManager` because this object has just been deactivated, and a
        // deactivated object's coroutines stop.
        SingleMono<GameManager>.Instance.StartCoroutine(ExitProcess());
    }
    IEnumerator ExitProcess()
    {
        // `waitLook` is 1.5 when death is immediate and 0 otherwise. It keeps the game frozen for
        // that many real seconds after the panel closes.
        yield return new WaitForSecondsRealtime(waitLook);
        Time.timeScale = 1.0f;
    }

    float waitLook = 0f;

    public void ToWaitAlive()
    {
        StartCoroutine(ToWaitAliveI());
    }
    public void GiveUp()
    {
        playerState = PlayerState.Death;
    }
    public void OnGameStart()
    {
        leftTryCount = 1;
        hasBenUseRelive = false;
    }




    IEnumerator ToWaitAliveI()
    {
        // The state is set before the frame yield so that `Process` sees `WaitAlive` and enters
        // its inner wait loop, stopping the countdown while the ad plays.
        playerState = PlayerState.WaitAlive;
        yield return null;


        if (SingleMono<GameManager>.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
        {
            hasBenUseRelive = true;
            leftTryCount--;
            playerState = PlayerState.Live;
            yield break;
        }

        var ad = new TJAds.Param();
        ad.extraAd = false;
        ad.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
        {
            hasBenUseRelive = true;
            leftTryCount--;
            playerState = PlayerState.Live;


        });

        ad.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
        {

            // With no ad, or without the reward, the state returns to `WaitDeath` and `Process`
            // resumes its countdown from where it stopped.
            playerState = PlayerState.WaitDeath;

        });

        ad.cbi.Add(TJ.DevKit.EventType.不发奖励, () =>
        {

            playerState = PlayerState.WaitDeath;

        });

        TJAds.ShowReward(ad);
    }

    public enum PlayerState
    {
        Live,
        WaitDeath,
        WaitAlive,
        Death,
    }
    PlayerState playerState;
    public float WaitDeathTime=5f;
    /// <summary>
    /// Uses unscaled time because `timeScale` is 0 for the whole countdown.
    /// </summary>
    IEnumerator Process()
    {
        Time.timeScale = 0f;
        playerState = PlayerState.WaitDeath;

        float t = 0;
        waitLook = 0f;
        // With no revives left, or in development mode, the countdown ends on the first frame with
        // an immediate death.
        if (leftTryCount <= 0 || SingleMono<GameManager>.Instance.programRunMode==GameManager.ProgramRunMode.Game_Development)
        {
            playerState = PlayerState.Death;
            waitLook = 1.5f;
        }
        while (true)
        {
            yield return null;
            t += Time.unscaledDeltaTime;
            imageProcess.fillAmount = 1 - t / WaitDeathTime;
            if (t > WaitDeathTime || playerState == PlayerState.Death)
            {
                // Progress at or past the goal is pulled to 99% of the goal, so the result screen
                // takes its failed branch (x < y). For example, with y = 200, x becomes 198.
                if (SingleMono<Creater>.Instance.LevelProcessFact.x >= SingleMono<Creater>.Instance.LevelProcessFact.y)
                {
                    SingleMono<Creater>.Instance.LevelProcessFact.x = SingleMono<Creater>.Instance.LevelProcessFact.y * 0.99f;
                }

                SingleMono<GameManager>.Instance.ChangeState(GameManager.GameState.Result);
                SingleMono<Player>.Instance.attackOn = false;

                Exit();
                yield break;
            }
            // While the ad is pending, neither the timer nor the fill advances. Only `Live` ends
            // this loop with a revive.
            while (playerState == PlayerState.WaitAlive)
            {
                yield return null;

                if (playerState == PlayerState.Live)
                {
                    // On revive, time is restored at once and the level's balls are dropped before
                    // the player is revived. `Exit` then runs with `waitLook` at 0.
                    Time.timeScale = 1.0f;
                    SingleMono<Creater>.Instance.ToDropBalls();
                    SingleMono<Player>.Instance.Relive();
                    Exit();
                    yield break;
                }

            }
        }
    }
}
