/*
 * A destructible ball that counts down a number as it takes damage and shows it as text. When the
 * number runs out, a ball above level 1 splits into two smaller balls with half its SourceNumber,
 * and a level-1 ball drops random gifts. Both paths play an effect and destroy the ball. On
 * destroy it reports SourceNumber to the shared level-progress counter and updates the score and
 * progress text. Awake blocks damage, and Start re-enables it after NbTime, so newly spawned balls
 * are briefly protected.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
public class Ball : MonoBehaviour
{
	[System.Serializable]
	public class SizeLevel
	{
		[Header("尺寸等级（1开始）")]
		public int Level = 1;
		[Header("原尺寸倍数")]
		public float Size = 1f;
	}
    public SizeLevel[] sizeLevels;
	public ulong number = 1;
    public ulong SourceNumber = 50;
	public int level = 1;
	public Vector2 splitForceA;
	public Vector2 splitForceB;
    [HideInInspector]
	public Text textNumber;
    [System.NonSerialized]
	public Rigidbody2D rigidbody2;
    public Image[] images;
    Animator animator;
	RectTransform rectTransform;
	float sizeSource;
	Collider2D collider2;
    /// <summary>
    /// Each set refreshes the text and gives every image a new random sprite from IconsManager.
    /// </summary>
    public ulong Number {
		get{ return number; }
		set{ 
			number = (uint)value;
			textNumber.text = MoneyShow.NumberBigToString(number);
			foreach (var item in images) {
				item.sprite = GetSprite ();
			}
		}
	}

	public int Level{
		get{ return level; }
		set{ 
			level = value;
			// Uses the SizeLevel entry whose Level matches; LINQ First throws if no entry matches.
			transform.localScale = sizeLevels.First (q => q.Level == level).Size*Vector3.one;
		}
	}
    public float NbTime = 0.2f;
    [System.NonSerialized]
    public bool deathGotScore = true;
	public void AddForce(Vector3 force)
	{
		rigidbody2.AddForce (force, ForceMode2D.Impulse);
	}

	// Use this for initialization
	void Awake () {
		textNumber = GetComponentInChildren<Text>();
		rigidbody2 = GetComponent<Rigidbody2D>();
		animator = GetComponentInChildren<Animator>();
		transform.localScale = Vector3.one;
		collider2 = GetComponent<Collider2D> ();
        // Damage stays blocked until Start clears it after NbTime, which protects fresh
        // split-offs.
        ignoreDamage = true;
	}
	IEnumerator Start()
	{
		// Registration here pairs with the removal in OnDestroy, so Creater's list tracks the live
		// balls.
		SingleMono<Creater>.Instance.balls.Add(this);
		yield return new WaitForSeconds(NbTime);
        ignoreDamage = false;
	}
	private void OnDestroy()
	{
		SingleMono<Creater>.Instance.balls.Remove(this);
        // With LevelProcessFact.x = 300 and y = 500, p2 = 0.6 and the text reads "60%". The text
        // shows at most "98%", even once progress reaches the total.
        if (deathGotScore)
        {
            SingleMono<Creater>.Instance.LevelProcessFact.x += SourceNumber;
            SingleMono<GameMenu>.Instance.SetScore((int)SingleMono<Creater>.Instance.LevelProcessFact.x, true);
            float p2 = SingleMono<Creater>.Instance.LevelProcessFact.x / SingleMono<Creater>.Instance.LevelProcessFact.y;
            SingleMono<GameMenu>.Instance.txtProgress.text = p2 > .98f ? "98%" : (p2 * 100).ToString("F0") + "%";
        }
		
        // Runs whether or not score was granted.
        SingleMono<Creater>.Instance.LevelProcessCheck();
    }
    public float dropForce = 1;
    [System.NonSerialized]
    public bool ignoreDamage = false;
    public Gift gift;
    [Space(15)]
    public EffectBase OnSplit;
    [Space(15)]
    public EffectBase OnDrop;
    public void Damage(int damage)
	{
		if (ignoreDamage)
		{
			return;
		}
		BeHitEffect();
		// The comparison is done in signed long, so damage that reaches or passes zero picks Split
		// or Drop instead of wrapping.
		if ((long)Number - damage <= 0)
		{
			if (Level > 1)
			{
				Split();
			}
			else
			{
                Drop();
			}
		}
		Number -= (uint)damage;
		
	}
	public void Split()
	{
		// Runs on GameManager so the coroutine keeps going after this ball is destroyed.
		SingleMono<GameManager>.Instance.StartCoroutine(spliteProcess());
	}
	
	IEnumerator spliteProcess()
	{
        ignoreDamage = true;
		Ball b1 = SingleMono<Creater>.Instance.CreateIns();
		Ball b2 = SingleMono<Creater>.Instance.CreateIns();

		b1.transform.position = b2.transform.position = this.transform.position;
		b1.transform.rotation = Quaternion.Euler(Vector3.forward * Random.Range(1, 180));
        b2.transform.rotation = Quaternion.Euler(Vector3.forward * Random.Range(1, 180));
        Vector3 v = Vector3.Lerp(splitForceA, splitForceB, Random.Range(0f, 1f));
        // Both children get the same impulse, but b2's x is mirrored, so they fly apart
        // symmetrically.
        v *= SizeHelper.OneLength;
        b1.AddForce(v);
        b2.AddForce(new Vector3(-v.x, v.y, 0));
        // Halved with a floor of 1. For example, 50 gives 25 each, and 1 gives 0, which becomes 1.
        b2.SourceNumber = b1.SourceNumber = SourceNumber / 2 > 0 ? SourceNumber / 2 : 1;
        b2.Number = b1.Number = SourceNumber/2 > 0? SourceNumber/2 : 1;
		b2.Level = b1.Level = Level - 1;

        EffectBase effect = Instantiate(OnSplit);
        effect.transform.position = this.transform.position;
        effect.transform.SetParent(this.transform.parent);
        effect.gameObject.SetActive(true);

        Destroy(this.gameObject);
        yield return new WaitForSeconds(SingleMono<Creater>.Instance.floatTime);
    }
	public void Drop()
    {
        ignoreDamage = true;

        int n = 0;
        // r runs from 0 to 99. Values 81 to 99 give 2 gifts, 51 to 80 give 1, and 0 to 50 give
        // none.
        int r = Random.Range(0, 100);
        if (r > 80)
        {
            n = 2;
        }
        else if (r > 50)
        {
            n = 1;
        }
        for (int i = 0; i < n; i++)
        {
            var gg = Instantiate(gift);
            gg.transform.SetParent(SingleMono<Creater>.Instance.transform);
            gg.transform.position = this.transform.position;
            gg.gameObject.SetActive(true);
            gg.GetComponent<Rigidbody2D>().AddForce((Vector2.right * Random.Range(-1f, 1f) *dropForce
                                                     + Vector2.up * Random.Range(0f, 1f) *dropForce) * SizeHelper.OneLength);
        }

        EffectBase effect = Instantiate(OnDrop);
        effect.transform.position = this.transform.position;
        effect.transform.SetParent(this.transform.parent);
        effect.gameObject.SetActive(true);
        Destroy(this.gameObject);
	}
	[Header("球分数对应颜色")]
	public HardWithColor[] hardWithColors;
	[System.Serializable]
	public class HardWithColor
	{
		[Header("球分数达到: + 此处值")]
		public float offset = 0;
		[Header("球分数达到: 射速 x 火力 x 此处值")]
		public float p = 1;
		public Color color = Color.white;
	}
	public Color Color
	{
		get
		{
			return GetColor(Number);
		}
	}
	public Sprite Sprite
	{
		get
		{
			return GetSprite();
		}
	}
	
	private Sprite GetSprite()
	{
		int n = Random.Range(0, SingleMono<IconsManager>.Instance.ListIcons.Count);
		return SingleMono<IconsManager>.Instance.ListIcons[n];
	}

	/// <summary>
	/// Thresholds are p times FireDamage times FireSpeed plus offset, scanned from the last entry
	/// down. The first threshold that n exceeds picks its color, which is blended toward the next
	/// entry's color by how far n sits between the two thresholds. For example, with v = 10 and
	/// thresholds of 10 and 20, n = 15 gives a 0.5 blend. If no threshold is exceeded, the result
	/// is white.
	/// </summary>
	Color GetColor(ulong n)
    {
		int v = SingleMono<Player>.Instance.FireDamage * SingleMono<Player>.Instance.FireSpeed;
		Color c1, c2;
		c1 = c2 = Color.white;
		float v2 = 0;
		for (int i = hardWithColors.Length - 1; i >= 0; i--)
		{
            if (n > hardWithColors[i].p * v + hardWithColors[i].offset)
			{
				c2 = c1 = hardWithColors[i].color;
				v2 = 0;
				if (i < hardWithColors.Length - 1)
				{
					c2 = hardWithColors[i + 1].color;
                    v2 = (n - (hardWithColors[i].p * v + hardWithColors[i].offset)) / (hardWithColors[i + 1].p * v + hardWithColors[i + 1].offset - (hardWithColors[i].p * v + hardWithColors[i].offset));
				}
				break;
			}
		}
        return Color.Lerp(c1, c2, v2);
    }
    private void BeHitEffect()
    {
        animator.SetTrigger("BeHit");
    }
    Coroutine beHitProcess;
    
}
