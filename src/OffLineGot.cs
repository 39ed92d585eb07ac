/*
 * Offline-earnings panel. The player can collect `add` coins, or a multiplied amount after a
 * rewarded ad. `Start` wires both buttons and then hides the panel, so it appears only when `Show`
 * sets the amount and activates it. Each path adds to `Money`, saves, shows `GoldGot` and closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class OffLineGot : SingleMono<OffLineGot>
{
    public Text money;
    public Button C;
    public Button X2;
    public GameObject adsNotReady;

    public uint add;
    private uint X = 2;
    // Start is called before the first frame update
    void Start()
    {
        // `Random.Range` with ints excludes its upper bound, so the exponent is 1, 2 or 3. The
        // multiplier `X` is therefore 2, 4 or 8.
        X = (uint)Mathf.Pow(2, UnityEngine.Random.Range(1, 4));
        X2.GetComponentInChildren<Text>().text = "收入X" + X.ToString();
        C.onClick.AddListener(() =>
        {
            SingleMono<GameManager>.Instance.developData.Money += add;
            SingleMono<GameManager>.Instance.SaveData(true);
            SingleMono<GoldGot>.Instance.Show();
            Close();

        });

        X2.onClick.AddListener(() =>
        {
            // `fin` holds the shared reward step. It runs directly in development mode, and from
            // the ad callbacks otherwise.
            Action fin = () =>
                {
                    SingleMono<GameManager>.Instance.developData.Money += add * X;
                    SingleMono<GameManager>.Instance.SaveData(true);
                    SingleMono<GoldGot>.Instance.Show();
                    Close();
                };
            if (SingleMono<GameManager>.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
            {
                fin();
            }
            else
            {
                var p = new TJAds.Param();
                p.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                {
                    fin();

                });

                // The multiplied reward is also granted when no ad is available.
                p.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                {
                    fin();

                });

                TJAds.ShowReward(p);
            }
        });
        Close();
    }

    public void Show(uint add)
    {
        gameObject.SetActive(true);
        this.add = add;
        money.text = MoneyShow.NumberBigToString(add);
        if (SingleMono<GameManager>.Instance.programRunMode == GameManager.ProgramRunMode.Game_Development)
        {
            // In development mode the ad button is hidden, leaving only the plain collect button.
            X2.gameObject.SetActive(false);
        }
    }


    public void Close()
    {
        gameObject.SetActive(false);
    }
}
