/*
 * Redeems a typed ten-character gift code. The first five characters select a GiftType by head,
 * and the last five must parse to an integer inside that type's range. Each listed skin and weapon
 * skin is passed to UnLockManager and progress is saved. A floating text popup then reports the
 * result, and this panel hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class CodeGiftLocal : MonoBehaviour
{
    internal void Input(string c)
    {
        // Any other length is ignored with no feedback. Example: "ABCDE00042" gives head "ABCDE"
        // and number 42.
        if (c.Length != 10)
        {
            return;
        }
        var head = c.Substring(0, 5);
        if (!int.TryParse(c.Substring(5), out int intV))
        {
            return;
        }

        var giftData = giftTypes.FirstOrDefault((q) => { return q.head == head; });
        if (giftData == null)
        {
            return;
        }

        // Both bounds are inclusive, so a code is accepted when codeRangeA <= number <=
        // codeRangeB.
        if (giftData.codeRangeA > intV)
        {
            return;
        }
        if (giftData.codeRangeB < intV)
        {
            return;
        }
        // Gets one line per skin for which the UnLockManager check returns true. If none do, the
        // popup shows a fixed message instead.
        string giftAward = string.Empty;
        foreach (var item in giftData.skins)
        {
            var e = GameManager.Instance.developData.skinStrs.First((q) =>
            {
                return q.sceneName == item;
            });
            if (UnLockManager.Instance.CheckSkinOn(e))
            {
                giftAward += "获得皮肤:" + e.sceneName + "\n";
            }
        }
        foreach (var item in giftData.skinsWeapon)
        {
            var e = SkinsWeapon.Instance.skinsWeaponStrs.First((q) =>
            {
                return q.sceneName == item;
            });
            if (UnLockManager.Instance.CheckSkinWeaponOn(e))
            {
                giftAward += "获得皮肤:" + e.sceneName + "\n";
            }
        }
        GameManager.Instance.SaveData(true);

        if(giftAward==string.Empty)
        {
            giftAward = "已使用该类型礼包";
        }
        //奖励
        var message = Instantiate(info);
        message.transform.SetParent(Creater.Instance.canvas.transform);
        message.SetActive(true);
        message.transform.position = transform.position;
        message.transform.localScale = Vector3.one;
        message.GetComponentInChildren<Text>().text = giftAward;
        // The coroutine runs on GameManager because this object is deactivated below, and that
        // would stop a coroutine started here.
        GameManager.Instance.StartCoroutine(process(message));
        Destroy(message, 1);

        gameObject.SetActive(false);
    }


    public GameObject info;
    [Serializable]
    public class GiftType
    {
        public string head;
        [Header("范围")]
        public int codeRangeA;
        [Header("范围")]
        public int codeRangeB;
        [Header("奖励皮肤")]
        public string[] skins;
        [Header("奖励武器皮肤")]
        public string[] skinsWeapon;
    }
    public GiftType[] giftTypes;
    public float speedMove;
    /// <summary>
    /// Raises the popup at speedMove * SizeHelper.OneLength per second for 0.7 s of scaled time,
    /// then destroys it.
    /// </summary>
    private IEnumerator process(GameObject ins)
    {
        var t = 0f;
        while (t < 0.7f)
        {
            yield return null;
            t += Time.deltaTime;
            ins.transform.position += Time.deltaTime * Vector3.up * speedMove * SizeHelper.OneLength;
        }
        Destroy(ins);
    }
}
