/*
 * Controls the player's plane. While a touch or the left mouse button is held, the plane follows
 * the pointer horizontally, spins its two wheels by the distance moved, and fires. A looping
 * Attack coroutine spawns rows of bullets at FireSpeed shots per second; once the interval reaches
 * MiniDelta, extra speed becomes more bullets per row. A Ball contact starts a red flash and calls
 * ReliveArea, and Relive then grants three seconds of flashing immunity. OnGameReady, OnGameStart
 * and OnGameResult switch between an automatic demo sweep, player control and a stopped state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 控制玩家飞机
/// </summary>
public class Player : SingleMono<Player>
{
    public PlayerWheel WheelL;
    public PlayerWheel WheelR;
    private Animator animator;
    public bool keyDown = false;
    public float keyPosOffset;
    /// <summary>
    /// Pointer position in screen pixels for this frame, or null when nothing is pressed.
    /// </summary>
    private Vector3? inputPos;
    [Header("同排子弹的间隔")]
    private float offset = 3f;
    public int FireSpeed = 1;
    [Header("攻击间隔的极限")]
    public float MiniDelta = 0.2f;
    public int FireDamage = 1;
    [System.NonSerialized]
    public bool attackOn;
    public Bullet bullet;
    [Header("移动边界距离")]
    public float MoveEdgeDis = 30;

    //演示
    [Header("移动边界距离(演示)")]
    public float MoveEdgeDisY = 30f;
    public float autoShowSpeed = 10f;

    // Use this for initialization
    IEnumerator Start()
    {
        // Bullet spacing within a row is the horizontal distance between the offsetA and offsetB
        // markers.
        offset = Mathf.Abs(offsetA.position.x - offsetB.position.x);
        animator = GetComponent<Animator>();
        if (bullet == null)
        {
            bullet = GameManager.Instance.bullet;
        }
        OnGameReady();
        attack = StartCoroutine(Attack());

        yield return new WaitForSecondsRealtime(0.5f);
        // After half a real-time second, loads the upgraded fire speed from developData.
        FireSpeed = GameManager.Instance.developData.FireSpeed;
    }
    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        inputPos = null;
        if (Input.touchCount > 0)
        {
            inputPos = Input.GetTouch(0).position;
        }
        if (Input.GetKey(KeyCode.Mouse0))
        {
            inputPos = Input.mousePosition;
        }


        if (inputPos.HasValue)
        {
            if (keyDown == false)
            {
                keyDown = true;
                // On the first pressed frame, remembers the pointer-to-plane offset so the plane
                // moves with the drag instead of jumping under the pointer.
                keyPosOffset = transform.position.x - inputPos.Value.x;
            }
            var p = transform.position;
            var c = inputPos.Value.x + keyPosOffset;
            var fac = SizeHelper.OneLength;
            // Clamps the target x to MoveEdgeDis * SizeHelper.OneLength pixels from each screen
            // edge.
            if (c > Screen.width - MoveEdgeDis * fac)
            {
                c = Screen.width - MoveEdgeDis * fac;
            }
            else if (c < MoveEdgeDis * fac)
            {
                c = MoveEdgeDis * fac;
            }
            // Wheels turn in proportion to this frame's horizontal move, which is 0 while the
            // plane is held at an edge.
            WheelL.Rotate(c - p.x);
            WheelR.Rotate(c - p.x);

            p.x = c;
            transform.position = p;
        }
        else
        {
            keyDown = false;
        }

        attackOn = false;
        animator.SetBool("Fire", false);
        if (inputPos.HasValue)
        {
            attackOn = true;
            animator.SetBool("Fire", true);
        }
    }
    private void OnEnable()
    {
    }
    /// <summary>
    /// Also runs when OnGameReady or OnGameResult sets enabled to false, so flashing images return
    /// to white and the Fire animation stops.
    /// </summary>
    private void OnDisable()
    {
        foreach (var item in reliveFlashTargets)
        {
            item.color = Color.white;
        }
        foreach (var item in beHitFlashTargets)
        {
            item.color = Color.white;
        }
        if (animator)
        {
            animator.SetBool("Fire", false);
        }
    }
    private void OnDestroy()
    {
        if (attack != null) StopCoroutine(attack);

    }

    public Transform offsetA;
    public Transform offsetB;
    public Transform FirePoint;
    private Coroutine attack;
    /// <summary>
    /// Example with MiniDelta 0.2 and FireSpeed 12: the interval would be 1/12 s, so it is held at
    /// 0.2 s and v_line is 5. Each tick then fires 2 bullets plus a third with chance 2/5,
    /// averaging 2.4 per tick, or 12 per second. The interval is recomputed each loop on scaled
    /// time, so FireSpeed changes apply from the next tick.
    /// </summary>
    IEnumerator Attack()
    {
        while (true)
        {

            float delta = 1f / FireSpeed;
            int countDeal = 1;
            if (delta < MiniDelta)
            {
                delta = MiniDelta;
                var v_line = 1f / MiniDelta;
                var a = (int)(FireSpeed / v_line);
                var b = Random.Range(0f, 1f) < (FireSpeed % v_line) / v_line ? 1 : 0;
                countDeal = a + b;
            }
            if (attackOn)
            {
                CreateBullet(countDeal);
            }
            yield return new WaitForSeconds(delta);
        }

    }
    /// <summary>
    /// Lays out count bullets symmetrically about FirePoint in steps of offset, with integer
    /// division for i / 2. Even counts leave the centre empty: 4 gives ±0.5 and ±1.5 offsets, and 0
    /// fires nothing. Odd counts add a centre bullet: 5 gives 0, ±1 and ±2.
    /// </summary>
    void CreateBullet(int count = 1)
    {
        float posOffsetX = offset;
        if (count % 2 == 0)
        {
            for (int i = 0; i < count; i += 2)
            {
                CreateBulletAtPos(FirePoint.position + Vector3.right * posOffsetX * (0.5f + i / 2));
                CreateBulletAtPos(FirePoint.position + -Vector3.right * posOffsetX * (0.5f + i / 2));
            }
            count -= 2;
        }
        else
        {
            CreateBulletAtPos(FirePoint.position);
            for (int i = 1; i < count; i += 2)
            {
                CreateBulletAtPos(FirePoint.position + Vector3.right * posOffsetX * (1 + i / 2));
                CreateBulletAtPos(FirePoint.position - Vector3.right * posOffsetX * (1 + i / 2));
            }
            count--;
        }
    }

    Bullet CreateBulletAtPos(Vector3 pos)
    {
        var tp = Instantiate(bullet);
        tp.gameObject.SetActive(true);
        tp.transform.SetParent(Creater.Instance.transform);
        tp.transform.position = pos;
        return tp;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Unity still delivers trigger messages to a disabled component, so this check keeps gifts
        // and hits from counting while OnGameReady or OnGameResult has disabled it.
        if (!enabled)
        { return; }
        switch (collision.tag)
        {
            case "Gift":
                var q = collision.GetComponent<Gift>();
                q.PickGift(this);
                break;
            case "Ball":
                if (ignoreDamage)
                {
                    return;
                }
                cBeHitEffect = StartCoroutine(BeHitEffect(collision.GetComponent<Ball>()));
                ReliveArea.Instance.Enter();
                break;
        }
    }


    public void Relive()
    {
        StopCoroutine(cBeHitEffect);
        cBeReliveEffect = StartCoroutine(BeReliveEffect());
    }


    public Color reliveFlash;
    public Image[] reliveFlashTargets;
    Coroutine cBeReliveEffect;
    bool ignoreDamage = false;
    /// <summary>
    /// Toggles the relive colour every 0.2 s of scaled time for about 3 s, ignoring Ball hits until
    /// it ends.
    /// </summary>
    IEnumerator BeReliveEffect()
    {
        bool colorR = false;
        float t = 0;
        ignoreDamage = true;
        while (t < 3f)
        {
            foreach (var item in reliveFlashTargets)
            {
                item.color = colorR ? reliveFlash : Color.white;
            }
            colorR = !colorR;
            yield return new WaitForSeconds(0.2f);
            t += 0.2f;
        }

        foreach (var item in reliveFlashTargets)
        {
            item.color = Color.white;
        }
        ignoreDamage = false;
    }

    public Image[] beHitFlashTargets;
    Coroutine cBeHitEffect;
    /// <summary>
    /// Alternates red and white nine times at 0.2 s of real time, so it keeps flashing while time
    /// is paused. It also blinks the ball's number text by zeroing its alpha. The ball may be
    /// destroyed meanwhile, so it is checked before each use.
    /// </summary>
    IEnumerator BeHitEffect(Ball b)
    {
        bool colorR = false;
        var tNormal = b.textNumber.color;
        var tR = b.textNumber.color;
        tR.a = 0;
        for (int i = 0; i < 9; i++)
        {
            foreach (var item in beHitFlashTargets)
            {
                item.color = colorR ? Color.red : Color.white;
            }
            if (b)
            {
                b.textNumber.color = colorR ? tR : tNormal;
            }
            colorR = !colorR;

            yield return new WaitForSecondsRealtime(0.2f);

        }
        foreach (var item in beHitFlashTargets)
        {
            item.color = Color.white;
        }
        if (b)
        {
            b.textNumber.color = tNormal;
        }
    }

    public void OnGameStart()
    {
        enabled = true;
        ignoreDamage = false;
        FireDamage = GameManager.Instance.developData.FireDamage;
        FireSpeed = GameManager.Instance.developData.FireSpeed;
        var FireShow = (int)(1f / MiniDelta);
        // Animator speed is half the fire rate, capped at 1/MiniDelta. With MiniDelta 0.2 the cap
        // is 5, so FireSpeed 8 plays at 2.5.
        animator.speed = (FireSpeed > FireShow ? FireShow : FireSpeed) * 0.5f;
        StopShow();
    }

    public void OnGameReady()
    {
        // Disabling the component stops Update, and with it pointer control, while the AutoShow
        // coroutine keeps running.
        enabled = false;
        StopShow();
        AutoShow_ = StartCoroutine(AutoShow());
        animator.speed = 1;
        FireSpeed = 6;
    }

    public void OnGameResult()
    {
        attackOn = false;
        enabled = false;
    }
    Coroutine AutoShow_;
    private void StopShow()
    {
        if (AutoShow_ != null)
        {
            StopCoroutine(AutoShow_);
        }
        animator.SetBool("AutoShow", false);
        attackOn = false;
    }
    /// <summary>
    /// Demo sweep: after one real-time second, moves a virtual pointer at autoShowSpeed per second
    /// between edges set by MoveEdgeDisY, reversing at each. It drives the plane and wheels as
    /// Update would, and forces FireDamage 2, FireSpeed 6 and firing every frame until StopShow
    /// ends it.
    /// </summary>
    IEnumerator AutoShow()
    {
        yield return new WaitForSecondsRealtime(1);
        attackOn = true;
        keyPosOffset = 0;
        var fac = SizeHelper.OneLength;
        var edge_L = MoveEdgeDisY * fac;
        var edge_R = Screen.width - MoveEdgeDisY * fac;
        var moveR = Vector3.right * autoShowSpeed;
        var moveL = moveR * -1;
        var move = moveR;
        inputPos = transform.position;
        while (true)
        {
            yield return null;
            inputPos = inputPos + move * Time.deltaTime;
            if (inputPos.Value.x < edge_L)
            {
                move = moveR;
            }
            if (inputPos.Value.x > edge_R)
            {
                move = moveL;
            }

            if (inputPos.HasValue)
            {
                if (keyDown == false)
                {
                    keyDown = true;
                    keyPosOffset = transform.position.x - inputPos.Value.x;
                }
                var p = transform.position;
                var c = inputPos.Value.x + keyPosOffset;
                WheelL.Rotate(c - p.x);
                WheelR.Rotate(c - p.x);

                p.x = c;
                transform.position = p;
            }
            else
            {
                keyDown = false;
            }
            FireDamage = 2;
            FireSpeed = 6;
            attackOn = true;
        }
    }
}
