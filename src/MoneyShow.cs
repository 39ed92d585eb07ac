/*
 * Shows the player's money as an abbreviated number, with a short count-up animation when money is
 * added. A coroutine copies `Money` from `GameManager` into the label every half real-time second.
 * `OnAdd` restarts a tween from `sour` to `tar` over `During` seconds, which `Update` draws. The
 * static `NumberBigToString` formatter is also used by other screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MoneyShow : SingleMono<MoneyShow>
{
    Text text;
    Animator animator;
    public Transform centerPos;

    /// <summary>
    /// The start and end values of the count-up tween. Setting both to the same value freezes the
    /// displayed number.
    /// </summary>
    ulong sour;
    ulong tar;
    public float During = 1.0f;
    /// <summary>
    /// `t` starts at 2 so that, with the default `During` of 1, `t / During` is above 1 and no
    /// tween runs before `OnAdd` is called.
    /// </summary>
    float t = 2f;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponentInChildren<Text>();
        animator = GetComponent<Animator>();
        StartCoroutine(UpdateInfo());
    }

    IEnumerator UpdateInfo()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            ulong curResource = SingleMono<GameManager>.Instance.developData.Money;
            text.text = NumberBigToString(curResource);
            // The half-second poll sets `sour` and `tar` to the saved value. Any tween still in
            // progress then shows that value for its remaining frames.
            sour = tar = curResource;
        }
    }


    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t / During <= 1)
        {
            text.text = NumberBigToString((ulong)Mathf.Lerp(sour, tar, t / During));
        }
    }

    public void OnAdd(ulong sValue, ulong tValue)
    {
        animator.SetTrigger("Add");
        // Resetting `t` to 0 restarts the interpolation in `Update` from `sValue` toward `tValue`.
        t = 0;
        sour = sValue;
        tar = tValue;
    }

    public void SetValue(ulong v)
    {
        sour = tar = v;
        text.text = NumberBigToString(v);
    }
    public static string NumberBigToString(int n)
    {
        return NumberBigToString((ulong)n);
    }
    /// <summary>
    /// The suffix is chosen by digit count and the value is divided by the matching power of ten.
    /// For example, 1234567 has 7 digits, which is more than 6, so it becomes 1.234567 and is shown
    /// as "1.23M". Values of up to 3 digits are returned unchanged.
    /// </summary>
    public static string NumberBigToString(ulong n)
    {
        string number = n.ToString();
        if (number.Length > 21)
        {
            return (n / Mathf.Pow(10, 21)).ToString("0.00") + "B";
        }
        if (number.Length > 18)
        {
            return (n / Mathf.Pow(10, 18)).ToString("0.00") + "E";
        }
        if (number.Length > 15)
        {
            return (n / Mathf.Pow(10, 15)).ToString("0.00") + "P";

        }
        if (number.Length > 12)
        {
            return (n / Mathf.Pow(10, 12)).ToString("0.00") + "T";

        }


        if (number.Length > 9)
        {
            return (n / Mathf.Pow(10, 9)).ToString("0.00") + "G";
        }
        if (number.Length > 6)
        {
            return (n / Mathf.Pow(10, 6)).ToString("0.00") + "M";
        }
        if (number.Length > 3)
        {
            return (n / Mathf.Pow(10, 3)).ToString("0.00") + "K";
        }
        return number;
    }
}
