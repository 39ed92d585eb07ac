/*
 * A coin pickup whose value and sprite come from the tier matching the player's MoneyP percentage.
 * Picking it up shows a floating money label, flies the gift to MoneyShow's centre, then credits
 * the scaled amount. The gift destroys itself when the game returns to ready.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Gift : MonoBehaviour
{

    [Serializable]
    public class PerWithMoney
    {
        [Header("等级达到")]
        public int Per;

        [Header("掉落表")]
        public int[] Moneys;
    }
    public PerWithMoney[] withMoney;

    [Header("金币多少对应颜色(掉落表对应)")]
    public Sprite[] colors;

    public GameObject MoneyNumber;

    public int GiveMoney = 1;

    void Start()
    {
        transform.localScale = Vector3.one;
        int per = GameManager.Instance.developData.MoneyP;
        // Scanning from the end chooses the last tier whose Per is at or below MoneyP, so tiers
        // must be in ascending order. If no tier matches, GiveMoney and the sprite keep their
        // defaults.
        for (int i = withMoney.Length - 1; i >= 0; i--)
        {
            PerWithMoney p = withMoney[i];
            if (per >= p.Per)
            {
                int l = UnityEngine.Random.Range(0, p.Moneys.Length);
                GiveMoney = p.Moneys[l];
                // colors and Moneys share an index, so each coin amount shows its own sprite.
                GetComponent<Image>().sprite = colors[l];
                break;
            }

        }
        GameManager.Instance.GameReady += OnGameReady;

    }
    void OnGameReady()
    {

        Destroy(gameObject);
    }
    void OnDestroy()
    {
        // Removes the handler added in Start so GameReady never calls a destroyed gift.
        GameManager.Instance.GameReady -= OnGameReady;
    }

    public float ProcessTime = 1f;
    public void PickGift(Player p)
    {
        // The text is set on the template before cloning, so the copy shows this gift's amount.
        Text n = MoneyNumber.GetComponentInChildren<Text>(true);
        n.text = "$" + GiveMoney.ToString();
        GameObject go = Instantiate(MoneyNumber);
        go.transform.SetParent(transform.parent);

        go.transform.position = transform.position;
        go.SetActive(true);
        StartCoroutine(DestroyProcess());


    }
    IEnumerator DestroyProcess()
    {
        
        float t = 0;
        Vector3 sp = transform.position;
        Vector3 tp = MoneyShow.Instance.centerPos.position;
        while (t < ProcessTime)
        {
            yield return null;
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(sp, tp, t / ProcessTime);
        }
        GameManager.DevelopStr d = GameManager.Instance.developData;
        // MoneyP 150 with GiveMoney 4 gives 6. The cast to ulong drops any fraction.
        d.Money += (ulong)(d.MoneyP / 100f * GiveMoney);
        Destroy(gameObject);
    }
}
