/*
 * Drives the menu animator through the Ready, Playing and Result screens and fills in the labels
 * for each. It reads the shared `developData` on `GameManager` and writes back to it.
 * `OnGameResult` counts plays, updates the best score and may set `needShowMarking`. The next
 * `OnGameReady` then shows the marking prompt, the first-play help panel and the sound buttons.
 * `GameStart` and `GameReady` only ask `GameManager` to change state; the matching `On...` methods
 * do the screen work.
 */
using UnityEngine;
using UnityEngine.UI;
using TJ.DevKit;
public partial class GameMenu : SingleMono<GameMenu>
{
    Animator animator;
    /// <summary>
    /// Set by `OnGameResult` on a qualifying new record and consumed, then cleared, by the next
    /// `OnGameReady`. This makes the prompt appear at most once per raise.
    /// </summary>
    bool needShowMarking;

    [Header("评价渠道")]
    [Header("评价奖励皮肤")]
    public string markReward;

    public GameResult gameResult;

    public GameObject NewPlayerHelp;
    public GameObject NewPlayerMarking;
    [Space(10)]
    public Text scoreCur;
    public Text LL;
    public Text LR;
    public Slider Process;
    public Text txtProgress;

    public GameObject voiceOn;
    public GameObject voiceOff;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void GameStart()
    {
        SingleMono<GameManager>.Instance.ChangeState(GameManager.GameState.Playing);
    }
    public void GameReady()
    {
        SingleMono<GameManager>.Instance.ChangeState(GameManager.GameState.Ready);
    }
    public void OnGameStart()
    {
        animator.SetTrigger("ToPlaying");
        // The current level number fills the left label, and level + 1 fills the right label. For
        // example, level 4 shows "4" and "5".
        GameManager.DevelopStr developStr = SingleMono<GameManager>.Instance.developData;
        LL.text = developStr.GameLevel.ToString();
        scoreCur.text = $"关卡:{developStr.GameLevel}";
        LR.text = (developStr.GameLevel + 1).ToString();
        // Passing false skips the "ScoreAdd" trigger so a fresh round does not play the score
        // animation. `SetScore` does nothing with the score value itself.
        SetScore(0, false);
        txtProgress.text = "0%";
    }
    public void SetScore(int score, bool triggerAni = true)
    {
        if (triggerAni)
        {
            animator.SetTrigger("ScoreAdd");
        }
    }
    public void NewPlayerHelpEnd()
    {
        // `gamePlayCount` is also incremented in `OnGameResult`, so the help panel and the bonus
        // checks below see both increments.
        SingleMono<GameManager>.Instance.developData.gamePlayCount++;
    }

    public void OnGameReady()
    {
        animator.SetTrigger("ToReady");
        if (needShowMarking)
        {
            needShowMarking = false;
            NewPlayerMarking.SetActive(true);
        }
        // The help panel is visible only while `gamePlayCount` is still zero.
        NewPlayerHelp.SetActive(SingleMono<GameManager>.Instance.developData.gamePlayCount == 0);
        // Adds one to `Money` every time the Ready screen is entered while `gamePlayCount` equals
        // exactly 2.
        if(SingleMono<GameManager>.Instance.developData.gamePlayCount == 2)
        {
            SingleMono<GameManager>.Instance.developData.Money += 1;
        }
        bool mute = SingleMono<GameManager>.Instance.developData.voiceMute;
        voiceOn.SetActive(!mute);
        voiceOff.SetActive(mute);
        // When the saved setting is muted, the sound is switched off again here so it matches the
        // buttons just shown.
        if (mute)
        {
            VoiceOff();
        }
    }




    public void OnGameResult()
    {
        SingleMono<GameManager>.Instance.developData.gamePlayCount++;
        animator.SetTrigger("ToResult");
        // `level.x` is the progress reached and `level.y` the amount needed to clear the level.
        // The comparison below picks the failed screen when x < y and the win screen otherwise.
        Vector2 level = SingleMono<Creater>.Instance.LevelProcessFact;
        gameResult.score.text = $"{ MoneyShow.NumberBigToString((int)level.x)}";
        gameResult.score1.text = $"{ MoneyShow.NumberBigToString((int)level.x) }";

        if (level.x < level.y)
        {
            gameResult.Up.gameObject.SetActive(true);
            gameResult.winPart.SetActive(false);
            gameResult.failedPart.SetActive(true);
            if (level.x > SingleMono<GameManager>.Instance.developData.MaxScore)
            {
                SingleMono<GameManager>.Instance.developData.MaxScore = (int)level.x;
                gameResult.scoreMax.text = $"新纪录!{MoneyShow.NumberBigToString(SingleMono<GameManager>.Instance.developData.MaxScore)}";
                // The rating prompt is queued only outside `Game_Development` mode, only if the
                // player has not rated yet, and only after more than 3 plays.
                if (SingleMono<GameManager>.Instance.programRunMode != GameManager.ProgramRunMode.Game_Development
                    && SingleMono<GameManager>.Instance.developData.hasMarking == false
                    && SingleMono<GameManager>.Instance.developData.gamePlayCount>3)
                {
                    needShowMarking = true;
                }
            }
            else
            {
                gameResult.scoreMax.text = $"最高分:{MoneyShow.NumberBigToString(SingleMono<GameManager>.Instance.developData.MaxScore)}";
            }
            gameResult.LL.text = (SingleMono<GameManager>.Instance.developData.GameLevel).ToString();
            gameResult.LR.text = (SingleMono<GameManager>.Instance.developData.GameLevel + 1).ToString();
            // For example, x = 30 and y = 120 give 0.25. The slider is set to 0.25 and the text
            // shows "25%", with "0." rounding to a whole number.
            float pre = level.x / level.y;
            gameResult.PercentFinish.text = $"{(pre * 100).ToString("0.")}%已完成";
            gameResult.Process.value = pre;
        }
        else
        {
            gameResult.Up.gameObject.SetActive(false);
            gameResult.winPart.SetActive(true);
            gameResult.failedPart.SetActive(false);
            gameResult.LL.text = SingleMono<GameManager>.Instance.developData.GameLevel.ToString();
            gameResult.LR.text = (SingleMono<GameManager>.Instance.developData.GameLevel + 1).ToString();
            gameResult.PercentFinish.text = $"第{SingleMono<GameManager>.Instance.developData.GameLevel}关通过";
            gameResult.Process.value = 1.0f;
        }
    }

    public void Marking()
    {
        // Setting `hasMarking` makes the prompt condition in `OnGameResult` fail from now on.
        // `markReward` names the skin passed to `CheckSkinOn`.
        SingleMono<GameManager>.Instance.developData.hasMarking = true;
        SingleMono<UnLockManager>.Instance.CheckSkinOn(markReward);
    }



    public void VoiceOn()
    {
        SingleMono<GameManager>.Instance.VoiceOn();
    }
    public void VoiceOff()
    {
        SingleMono<GameManager>.Instance.VoiceOff();

    }

}
