/*
 * Spawns balls on a countdown while enabled and picks each ball's side, hit points and size level
 * from the tuning entry for the current difficulty. It also sets the level's progress target and
 * ends the level through the game manager. GameManager calls the state methods: OnGameStart
 * enables spawning and chooses the tuning entry that Update and Create rely on. OnGameReady and
 * OnGameResult switch spawning off again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class Creater : SingleMono<Creater>
{
    /// <summary>
    /// Tuning for one difficulty band. Each Vector3 holds a base value in x and a per-level step in
    /// y, and Init writes the result for a given level into z.
    /// </summary>
    [Serializable]
    public class HardInfo
    {

        public int HardLevel;

        public int FinishHpP = 1;
        public int FinishHpFixed;

        public int[] createStrs;
        public Vector3 HpA, HpB;

        public Vector3 SizeAllMaxInGame = new Vector2(5, 0);

        public float CreateDelta = 1.2f;
        public void Init(int hardLevel)
        {

            // With HpA x=10, y=2 and level 3, z becomes 10+2*3=16.
            HpA.z = HpA.x + HpA.y * hardLevel;
            HpB.z = HpB.x + HpB.y * hardLevel;
            SizeAllMaxInGame.z = SizeAllMaxInGame.x + SizeAllMaxInGame.y * hardLevel;
        }
    }
    public HardInfo[] hardInfos;
    HardInfo hardInfo;

    public int hardLevel;
    public int HardLevel
    {
        get
        {
            return hardLevel;
        }
        set
        {
            hardLevel = value;
            // Takes the last entry whose HardLevel is at or below the value, so entries must be in
            // ascending order. If no entry qualifies, Last throws.
            hardInfo = hardInfos.Last(q => q.HardLevel <= value);
            hardInfo.Init(value);

            //进度条目标
            GameManager.DevelopStr d = GameManager.Instance.developData;
            // For example, FireDamage 2, FireSpeed 3, level 4, FinishHpP 1 and FinishHpFixed 10
            // give a target of 2*3*4*1+10=34.
            LevelProcess.y = d.FireDamage * d.FireSpeed * value * hardInfo.FinishHpP + hardInfo.FinishHpFixed;
        }
    }

    public Vector2 LevelProcess;
    public Vector2 LevelProcessFact;

    /// <summary>
    /// Once progress reaches the target, spawning stops. The result screen only opens when the ball
    /// list is empty, and every child gift is collected first.
    /// </summary>
    public void LevelProcessCheck()
    {
        if (LevelProcessFact.x >= LevelProcessFact.y)
        {
            enabled = false;

            if (balls.Count <= 0)
            {
                Gift[] gs = GetComponentsInChildren<Gift>();
                foreach (var item in gs)
                {
                    item.PickGift(Player.Instance);
                }
                GameManager.Instance.ChangeState(GameManager.GameState.Result);
            }
        }
    }

    public List<Ball> balls = new List<Ball>();

    public Transform LA, LB, RA, RB;
    Vector3 La, Lb, Ra, Rb;
    public float ballInitForce = 1;
    public GameObject ballPrefab;
    [System.NonSerialized]
    public Canvas canvas;
    void Start()
    {
        La = LA.position;
        Lb = LB.position;
        Ra = RA.position;
        Rb = RB.position;
        canvas = transform.GetComponentInParent<Canvas>();

        // Stays off until OnGameStart. Before that, hardInfo is unset and Update would dereference
        // it.
        enabled = false;
    }

    [ContextMenu("SetHardLevel")]
    public void SetHardLevel()
    {
        // Copies the inspector value into the saved level without running the HardLevel setter.
        GameManager.Instance.developData.GameLevel = hardLevel;
    }

    public GameObject WaringInfo;

    public float waringTime, floatTime, floatGravityScale;
    [ContextMenu("Create")]
    public IEnumerator Create()
    {
        // The integer Range excludes its upper bound, so lr is 1 to 99 and the left side gets 49
        // of 99 outcomes.
        int lr = UnityEngine.Random.Range(1, 100);
        Ball ins = CreateIns();
        // Physics stays off while the warning is shown, so the ball waits in place.
        ins.rigidbody2.simulated = false;
        // The float range is cast to ulong, which drops the fraction.
        ins.Number = ins.SourceNumber = (ulong)UnityEngine.Random.Range(hardInfo.HpA.z, hardInfo.HpB.z);
        ins.Level = UnityEngine.Random.Range(1, ins.sizeLevels.Length + 1);

        ins.Level = 1;
        // This is a weighted pick. With createStrs {3,1}, s is 0 to 3: values 0 to 2 give level 1
        // and 3 gives level 2. If all weights are zero, Range(0,0) returns 0, nothing exceeds it,
        // and the level stays 1.
        int s = UnityEngine.Random.Range(0, hardInfo.createStrs.Sum());
        int ss = 0;
        for (int i = 0; i < hardInfo.createStrs.Length; i++)
        {
            ss += hardInfo.createStrs[i];
            if (ss > s)
            {
                ins.Level = i + 1;
                break;
            }
        }

        Vector3 posTarget;
        Vector3 forceAdd;
        int posR = 1;
        // A left spawn sits on the LA–LB segment and is pushed right. The warning is mirrored with
        // an x scale of -1.
        if (lr < 50)
        {
            posTarget = Vector3.Lerp(La, Lb, UnityEngine.Random.Range(0f, 1f));
            forceAdd = Vector3.right * ballInitForce * SizeHelper.OneLength;
            posR = -1;
        }
        else
        {
            posTarget = Vector3.Lerp(Ra, Rb, UnityEngine.Random.Range(0f, 1f));
            forceAdd = -Vector3.right * ballInitForce * SizeHelper.OneLength;
        }
        GameObject waring = Instantiate(WaringInfo);

        waring.GetComponentInChildren<Image>(true).sprite = ins.Sprite;

        waring.transform.position = posTarget;
        waring.transform.SetParent(this.transform);
        waring.transform.localScale = new Vector3(posR, 1, 1);
        waring.SetActive(true);
        yield return new WaitForSeconds(waringTime);
        // The warning or the ball may be destroyed during the wait, and Unity's null check catches
        // this.
        if (waring != null)
            Destroy(waring);

        float sGravity = 0;
        if (ins != null)
        {
            ins.rigidbody2.simulated = true;
            ins.transform.position = posTarget;
            ins.AddForce(forceAdd);
            sGravity = ins.rigidbody2.gravityScale;
            // Gravity is scaled for floatTime so the ball drifts in, then the saved value is
            // restored.
            ins.rigidbody2.gravityScale *= floatGravityScale;
        }

        yield return new WaitForSeconds(floatTime);
        if (ins != null)
        {
            ins.rigidbody2.gravityScale = sGravity;
        }
    }

    public Ball CreateIns()
    {

        // The ball is parented under this spawner but is not added to balls here.
        Ball b = Instantiate(ballPrefab).GetComponent<Ball>();
        b.transform.SetParent(transform);
        b.gameObject.SetActive(true);

        return b;

    }

    /// <summary>
    /// Spawn countdown. It starts at 0, so the first enabled Update spawns at once.
    /// </summary>
    float t;
    void Update()
    {

        t -= Time.deltaTime;
        if (t < 0)
        {
            t = hardInfo.CreateDelta;
            // Caps the total size on screen. Levels 1, 2 and 2 sum to 5, so a cap of 5 blocks
            // another spawn.
            if (balls.Sum(q => q.Level) < hardInfo.SizeAllMaxInGame.z)
                StartCoroutine(Create());
        }


    }
    public void OnGameStart()
    {
        enabled = true;
        GameManager.DevelopStr d = GameManager.Instance.developData;
        HardLevel = d.GameLevel;
        // Each failed try since the last clear lowers the target by 5%, counting up to 6 tries.
        LevelProcessFact.y = LevelProcess.y * (1 - 0.05f * (d.TryMoreHelp > 6 ? 6 : d.TryMoreHelp));
        LevelProcessFact.x = 0;
    }


    public void OnGameReady()
    {
        enabled = false;
        ClearBalls();

    }

    //掉落
    public void ToDropBalls()
    {
        // Dropped balls ignore further damage and give no score on death. The list is emptied
        // because they are no longer tracked.
        foreach (var item in balls)
        {
            item.ignoreDamage = true;
            item.deathGotScore = false;
            item.Drop();

        }
        balls.Clear();
    }
    //清除
    public void ClearBalls()
    {
        foreach (var item in balls)
        {
            item.ignoreDamage = true;
            Destroy(item.gameObject);

        }
        balls.Clear();
    }
    public void OnGameResult()
    {
        enabled = false;
        // Only the Ball components are switched off. The objects stay in the scene until
        // ClearBalls.
        foreach (var item in balls)
        {
            item.enabled = false;

        }

    }

}
