/*
 * Drives the upgrade panel for four stats kept in GameManager.Instance.developData: fire speed,
 * fire damage and two percentage stats. Each stat has a paid entry point and a free one reached
 * through a rewarded ad. Both go through the shared routine DevelopPub, which charges the next
 * cost, raises level and value, refreshes the texts and saves. Every AD_Internal levels, the
 * stat's normal button is hidden and its ad button, at the matching index in AdsButtons, is shown
 * instead. A coroutine restarted in OnEnable polls the balance twice a second to mark which
 * upgrades are affordable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class D_Menu : MonoBehaviour
{
    /// <summary>
    //发展界面文本
    /// </summary>
    public Text FireSpeed;
    public Text FireDamage;
    public Text MoneyP;
    public Text OffLineMoneyP;
    /// <summary>
    /// 升级花费
    /// </summary>
    public Text MoneyNext_FireSpeed;
    public Text MoneyNext_FireDamage;
    public Text MoneyNext_MoneyP;
    public Text MoneyNext_OffLineMoneyP;

    /// <summary>
    /// 钱到足够时候触发动画，足够就不给他开广告按钮
    /// </summary>
    public Animator MoneyEnough_FireSpeed;

    public Animator MoneyEnough_FireDamage;
    public Animator MoneyEnough_MoneyP;
    public Animator MoneyEnough_OffLineMoneyP;

    public Image MoneyEnoughImg_FireSpeed;

    public Image MoneyEnoughImg_FireDamage;
    public Image MoneyEnoughImg_MoneyP;
    public Image MoneyEnoughImg_OffLineMoneyP;
    public GameObject Button_FireDamage;

    public GameObject Button_MoneyP;
    public GameObject Button_OfflineMoneyP;
    public GameObject Button_FireSpeed;
    [Header("PayCoins(n)=8^(0.035*(PayLv(n)-1)+PayCoins(n-1) : '0.035'")]
    public float p = 0.035f;
    /// <summary>
    /// Counts seconds of scaled time, advanced by Update outside Game mode. Each rewarded upgrade
    /// resets it to 0.
    /// </summary>
    private float adsCd = 70f;

    /// <summary>
    /// The next cost is the previous cost plus 8^(p*(lv-1)). Example with p 0.035: at lv 1 it adds
    /// 1, and at lv 31 it adds 8^1.05, about 8.9. The result is truncated to int
    /// and held at int.MaxValue.
    /// </summary>
    private int GetCostMoney(int lv, int sourceValue)
    {
        var value = sourceValue + Mathf.Pow(8f, p * (lv - 1));
        return value >= int.MaxValue ? int.MaxValue : (int)value;
    }

    /// <summary>
    /// Polls on real time, so it keeps running while Time.timeScale is 0. It loops until the object
    /// is deactivated or the coroutine is stopped by OnEnable.
    /// </summary>
    IEnumerator MoneyEnoughCheck()
    {
        var d = GameManager.Instance.developData;
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.5f);

            EveryCheck(d.Level_FireSpeed, d.CostMoney_FireSpeed, d.Money, MoneyEnough_FireSpeed, MoneyEnoughImg_FireSpeed);
            EveryCheck(d.Level_FireDamage, d.CostMoney_FireDamage, d.Money, MoneyEnough_FireDamage, MoneyEnoughImg_FireDamage);
            EveryCheck(d.Level_MoneyP, d.CostMoney_MoneyP, d.Money, MoneyEnough_MoneyP, MoneyEnoughImg_MoneyP);
            EveryCheck(d.Level_OffLineMoneyP, d.CostMoney_OffLineMoneyP, d.Money, MoneyEnough_OffLineMoneyP, MoneyEnoughImg_OffLineMoneyP);


        }
    }

    /// <summary>
    /// Marks one stat affordable when the price of its next level fits the balance. In that case
    /// the animator flag turns on and the not-enough image hides; otherwise the reverse.
    /// </summary>
    void EveryCheck(int lv, int costCur, ulong money, Animator ani, Image image)
    {
        var costX = GetCostMoney(lv, costCur);
        // The cost is compared as uint against a ulong balance.
        if ((uint)costX <= money)
        {
            ani.SetBool("MoneyEnough", true);
            image.gameObject.SetActive(false);
        }
        else
        {
            ani.SetBool("MoneyEnough", false);
            image.gameObject.SetActive(true);
        }
    }
    /// <param name="Value">变化的数据</param>
    /// <param name="Level_X">数据的等级</param>
    /// <param name="CostMoney_X">数据的升级花费</param>
    /// <param name="ShowValue">数据值展示文本</param>
    /// <param name="ShowNextCost">数据升级花费展示文本</param>
    /// <param name="valueDeal">处理：升级后的数据变化方式</param>
    /// <param name="free">免费</param>
    /// <param name="endStr">"/s" "%" </param>
    /// <returns>返回金币差，大于0则为还差的金币，也就是说没钱花不下去了，0为处理成功 </returns>
    int DevelopPub(ref int Value, ref int Level_X, ref int CostMoney_X, Text ShowValue, Text ShowNextCost, GetValueUp valueDeal, string endStr, bool free = false)
    {
        // Unless free, the balance must cover the cost from GetCostMoney; if it doesn't, nothing
        // changes and the gap is returned (balance 50 and cost 80 give 30). A paid upgrade stores
        // that cost as CostMoney_X and subtracts it, so the next price builds on it. With p 0.035,
        // level 10 with stored cost 100 costs 100 + 8^0.315, about 101, and the next shown price
        // is 101 + 8^0.35, about 103. A free upgrade raises level and value but leaves the stored
        // cost and balance as they were.
        var d = GameManager.Instance.developData;
        var cost = GetCostMoney(Level_X, CostMoney_X);
        if (!free)
        {
            // The balance is widened to long so the subtraction can go below zero instead of
            // wrapping.
            long money = (long)d.Money;
            if (money - cost < 0)
            {
                return (int)(cost - money);
            }
        }
        Level_X++;
        if (!free)
        {
            CostMoney_X = cost;
            d.Money -= (uint)CostMoney_X;
            Value = (int)valueDeal(Value);
            ShowValue.text = Value.ToString() + endStr;
        }
        else
        {
            Value = (int)valueDeal(Value);
        }
        ShowValue.text = Value.ToString() + endStr;
        ShowNextCost.text = MoneyShow.NumberBigToString(GetCostMoney(Level_X, CostMoney_X));
        GameManager.Instance.SaveData(true);
        return 0;
    }

    /// <summary>
    /// Maps the current value to the value after one upgrade. Callers pass +1 or +10.
    /// </summary>
    delegate float GetValueUp(float V);
    void Update()
    {
        //非游戏状态再开始
        if (GameManager.Instance.programRunMode == GameManager.ProgramRunMode.Game)
        {
            return;
        }
        adsCd += Time.deltaTime;
    }
    public void DevelopFireSpeed_ByAds()
    {
        // In development mode the reward is given directly, with no ad.
        if (GameManager.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
        {
            DevelopFireSpeed_(true);
            adsCd = 0;
            return;
        }
        // Both the reward event and the no-ad event grant the free upgrade and reset adsCd, so the
        // upgrade also goes through when no ad can be shown.
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, new System.Action(() =>
        {
            //发送奖励
            DevelopFireSpeed_(true);
            adsCd = 0;
        }));
        param.cbi.Add(TJ.DevKit.EventType.没有广告, new System.Action(() =>
        {//发送奖励
            DevelopFireSpeed_(true);
            adsCd = 0;
        }));
        TJAds.ShowReward(param);
    }


    /// <summary>
    /// Paid path, used by the normal button.
    /// </summary>
    public void DevelopFireSpeed()
    {
        DevelopFireSpeed_(false);
    }
    /// <summary>
    /// Passes free through to DevelopPub, then sets button visibility from the new level. With
    /// AD_Internal 5, reaching level 5 hides the normal Button child and shows AdsButtons[0]; at
    /// level 6 they swap back. A paid call that falls short hides the ad button. AD_Internal must
    /// not be 0, since integer modulo by zero throws.
    /// </summary>
    public void DevelopFireSpeed_(bool free)
    {
        var d = GameManager.Instance.developData;
        int shortfall = DevelopPub(ref d.FireSpeed, ref d.Level_FireSpeed, ref d.CostMoney_FireSpeed, FireSpeed, MoneyNext_FireSpeed,
        v =>
        {
            return v + 1;
        }, "/s", free);
        var gAds = AdsButtons[0].gameObject;
        var gBtn = Button_FireSpeed.transform.Find("Button").gameObject;
        gAds.SetActive(shortfall == 0 && d.Level_FireSpeed % d.AD_Internal == 0);
        gBtn.SetActive(d.Level_FireSpeed % d.AD_Internal == 0 ? false : true);
    }
    /// <summary>
    /// Same flow as DevelopFireSpeed_ByAds, for fire damage.
    /// </summary>
    public void DevelopFireDamage_ByAds()
    {
        if (GameManager.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
        {
            DevelopFireDamage_(true);
            adsCd = 0;
            return;
        }

        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, new System.Action(() =>
        {//发送奖励
            DevelopFireDamage_(true);
            adsCd = 0;
        }));
        param.cbi.Add(TJ.DevKit.EventType.没有广告, new System.Action(() =>
        {//发送奖励
            DevelopFireDamage_(true);
            adsCd = 0;
        }));
        TJAds.ShowReward(param);
    }
    public void DevelopFireDamage()
    {
        DevelopFireDamage_(false);
    }
    /// <summary>
    /// Fire damage rises by 1 per level, uses AdsButtons[1], and its text has no suffix.
    /// </summary>
    public void DevelopFireDamage_(bool free)
    {
        var d = GameManager.Instance.developData;
        int shortfall = DevelopPub(ref d.FireDamage, ref d.Level_FireDamage, ref d.CostMoney_FireDamage, FireDamage, MoneyNext_FireDamage,
        v =>
        {
            return v + 1;
        }, string.Empty, free);
        var gAds = AdsButtons[1].gameObject;
        var gBtn = Button_FireDamage.transform.Find("Button").gameObject;
        gAds.SetActive(shortfall == 0 && d.Level_FireDamage % d.AD_Internal == 0);
        gBtn.SetActive(d.Level_FireDamage % d.AD_Internal == 0 ? false : true);
    }
    /// <summary>
    /// Same flow as DevelopFireSpeed_ByAds, for MoneyP.
    /// </summary>
    public void DevelopMoneyP_ByAds()
    {
        if (GameManager.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
        {
            DevelopMoneyP_(true);
            adsCd = 0;
            return;
        }
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, new System.Action(() =>
        {//发送奖励
            DevelopMoneyP_(true);
            adsCd = 0;
        }));
        param.cbi.Add(TJ.DevKit.EventType.没有广告, new System.Action(() =>
        {//发送奖励
            DevelopMoneyP_(true);
            adsCd = 0;
        }));
        TJAds.ShowReward(param);
    }
    public void DevelopMoneyP()
    {
        DevelopMoneyP_(false);
    }
    /// <summary>
    /// This stat rises by 10 per level, shows a % suffix and uses AdsButtons[2].
    /// </summary>
    public void DevelopMoneyP_(bool free)
    {
        var d = GameManager.Instance.developData;
        int shortfall = DevelopPub(ref d.MoneyP, ref d.Level_MoneyP, ref d.CostMoney_MoneyP, MoneyP, MoneyNext_MoneyP,
        v =>
        {
            return v + 10;
        }, "%", free);
        var gAds = AdsButtons[2].gameObject;
        var gBtn = Button_MoneyP.transform.Find("Button").gameObject;
        gAds.SetActive(shortfall == 0 && d.Level_MoneyP % d.AD_Internal == 0);
        gBtn.SetActive(d.Level_MoneyP % d.AD_Internal == 0 ? false : true);
    }

    /// <summary>
    /// Same flow as DevelopFireSpeed_ByAds, for OffLineMoneyP.
    /// </summary>
    public void DevelopOffLineMoneyP_ByAds()
    {
        if (GameManager.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
        {
            DevelopOffLineMoneyP_(true);
            adsCd = 0;
            return;
        }

        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(TJ.DevKit.EventType.发放奖励, new System.Action(() =>
        {//发送奖励
            DevelopOffLineMoneyP_(true);
            adsCd = 0;
        }));
        param.cbi.Add(TJ.DevKit.EventType.没有广告, new System.Action(() =>
        {//发送奖励
            DevelopOffLineMoneyP_(true);
            adsCd = 0;
        }));
        TJAds.ShowReward(param);
    }
    public void DevelopOffLineMoneyP()
    {
        DevelopOffLineMoneyP_(false);
    }
    /// <summary>
    /// Same as DevelopMoneyP_, but for the offline stat and AdsButtons[3].
    /// </summary>
    public void DevelopOffLineMoneyP_(bool free)
    {
        var d = GameManager.Instance.developData;
        int shortfall = DevelopPub(ref d.OffLineMoneyP, ref d.Level_OffLineMoneyP, ref d.CostMoney_OffLineMoneyP, OffLineMoneyP, MoneyNext_OffLineMoneyP,
        v =>
        {
            return v + 10;
        }, "%", free);
        var gAds = AdsButtons[3].gameObject;
        var gBtn = Button_OfflineMoneyP.transform.Find("Button").gameObject;
        gAds.SetActive(shortfall == 0 && d.Level_OffLineMoneyP % d.AD_Internal == 0);
        gBtn.SetActive(d.Level_OffLineMoneyP % d.AD_Internal == 0 ? false : true);
    }


    /// <summary>
    /// Handle of the running MoneyEnoughCheck. Disabling the component alone doesn't stop a
    /// coroutine, so OnEnable stops this handle first to keep at most one poller running.
    /// </summary>
    Coroutine vMoneyEnoughCheck;
    private void OnEnable()
    {
        if (vMoneyEnoughCheck != null)
        {
            StopCoroutine(vMoneyEnoughCheck);
        }
        vMoneyEnoughCheck = StartCoroutine(MoneyEnoughCheck());
    }

    /// <summary>
    /// Indexed 0 to 3 as fire speed, fire damage, MoneyP and OffLineMoneyP, so it needs at least
    /// four entries.
    /// </summary>
    public Button[] AdsButtons;
    public GameObject adsNotReady;
    /// <summary>
    /// Waits frame by frame for GameManager.Instance.InitFinish before reading developData, because
    /// every text and button state below is computed from it.
    /// </summary>
    private IEnumerator Start()
    {
        if (GameManager.Instance.programRunMode == GameManager.ProgramRunMode.Game)
        {
            foreach (var item in AdsButtons)
            {
                item.gameObject.SetActive(false);
            }
        }
        while (true)
        {
            if (GameManager.Instance.InitFinish)
            {
                break;
            }
            yield return null;
        }
        var d = GameManager.Instance.developData;

        FireSpeed.text = d.FireSpeed.ToString() + "/s";
        FireDamage.text = d.FireDamage.ToString() + string.Empty;
        MoneyP.text = d.MoneyP.ToString() + "%";
        OffLineMoneyP.text = d.OffLineMoneyP.ToString() + "%";
        //TJ 广告
        AdsButtons[0].gameObject.SetActive(d.Level_FireSpeed % d.AD_Internal == 0);
        AdsButtons[1].gameObject.SetActive(d.Level_FireDamage % d.AD_Internal == 0);
        AdsButtons[2].gameObject.SetActive(d.Level_MoneyP % d.AD_Internal == 0);
        AdsButtons[3].gameObject.SetActive(d.Level_OffLineMoneyP % d.AD_Internal == 0);
        Button_FireSpeed.transform.Find("Button").gameObject.SetActive(d.Level_FireSpeed % d.AD_Internal == 0 ? false : true);
        Button_FireDamage.transform.Find("Button").gameObject.SetActive(d.Level_FireDamage % d.AD_Internal == 0 ? false : true);
        Button_MoneyP.transform.Find("Button").gameObject.SetActive(d.Level_MoneyP % d.AD_Internal == 0 ? false : true);
        Button_OfflineMoneyP.transform.Find("Button").gameObject.SetActive(d.Level_OffLineMoneyP % d.AD_Internal == 0 ? false : true);
        // Shows the price of the next level, computed from the stored cost the same way DevelopPub
        // will charge it.
        MoneyNext_FireSpeed.text = MoneyShow.NumberBigToString(GetCostMoney(d.Level_FireSpeed, d.CostMoney_FireSpeed));
        MoneyNext_FireDamage.text = MoneyShow.NumberBigToString(GetCostMoney(d.Level_FireDamage, d.CostMoney_FireDamage));
        MoneyNext_MoneyP.text = MoneyShow.NumberBigToString(GetCostMoney(d.Level_MoneyP, d.CostMoney_MoneyP));
        MoneyNext_OffLineMoneyP.text = MoneyShow.NumberBigToString(GetCostMoney(d.Level_OffLineMoneyP, d.CostMoney_OffLineMoneyP));
    }

}
