/*
 * Singleton that keeps player progress and drives the Ready, Playing and Result cycle. At startup
 * it loads the SkinsWeapon scene additively and merges saved JSON from PlayerPrefs into the
 * Inspector defaults. It then loads a theme scene, shows the ready screen and may offer offline
 * money. ChangeState calls the matching private transition, which calls other singletons' handlers
 * and raises its public Action. Progress goes to PlayerPrefs after key events and every ten
 * seconds.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : SingleMonoDontDestroyOnLoad<GameManager>
{
	[Serializable]
	public class SkinStr : SkinBase
	{
		/// <summary>
		/// This copy constructor lets Start build fresh copies of the default skins before the
		/// saved JSON replaces the array.
		/// </summary>
		public SkinStr(GameManager.SkinStr skinStr)
		{
			this.sprite = skinStr.sprite;
			this.sceneName = skinStr.sceneName;
			this.Enable = skinStr.Enable;
			this.info = skinStr.info;
		}
	}

	public enum ProgramRunMode
	{
		Game,
		Game_SDKFunc,
		Game_Development
	}

	/// <summary>
	/// Serialized as one JSON record under the key developData. The field initializers are the
	/// first-run values, and the properties call back into GameManager.Instance.
	/// </summary>
	[Serializable]
	public class DevelopStr
	{
		public int FireSpeed = 2;

		public int FireDamage = 1;

		public int MoneyP = 100;

		public int OffLineMoneyP = 100;

		public GameManager.SkinStr[] skinStrs;

		public SkinsWeaponStr[] skinsWeaponStrs;

		public int CostMoney_FireSpeed;

		public int CostMoney_FireDamage;

		public int CostMoney_MoneyP;

		public int CostMoney_OffLineMoneyP;

		public ulong money;

		public ulong moneyCostAll;

		public int Level_FireSpeed = 1;

		public int Level_FireDamage = 1;

		public int Level_MoneyP = 1;

		public int Level_OffLineMoneyP = 1;

		public int gameLevel;

		public int TryMoreHelp;

		public int MaxScore;

		public string LastGameDataTime;

		public int gamePlayCount;

		public bool hasMarking;

		public bool randomSkin;

		public string curSkin;

		public string curSkinWeapon;

		public bool voiceMute;

		public int AD_Internal = 5;

		/// <summary>
		/// Once InitFinish is set, a rise plays the add animation from the old value to the new
		/// one. A drop or an equal value sets the display directly and adds the spent difference to
		/// MoneyCostAll. For example, going from 500 to 300 adds 200. Before init, only the field
		/// changes.
		/// </summary>
		public ulong Money
		{
			get
			{
				return this.money;
			}
			set
			{
				if (SingleMono<GameManager>.Instance.InitFinish)
				{
					if (value > this.money)
					{
						SingleMono<MoneyShow>.Instance.OnAdd(this.money, value);
					}
					else
					{
						SingleMono<MoneyShow>.Instance.SetValue(value);
						this.MoneyCostAll += this.money - value;
					}
				}
				this.money = value;
			}
		}

		/// <summary>
		/// After init, UnLockManager receives the old and new level before the field is stored.
		/// </summary>
		public int GameLevel
		{
			get
			{
				return this.gameLevel;
			}
			set
			{
				if (SingleMono<GameManager>.Instance.InitFinish)
				{
					SingleMono<UnLockManager>.Instance.OnLevelChange(this.gameLevel, value);
				}
				this.gameLevel = value;
			}
		}

		/// <summary>
		/// Every set notifies UnLockManager of the new total, even before init.
		/// </summary>
		public ulong MoneyCostAll
		{
			get
			{
				return this.moneyCostAll;
			}
			set
			{
				this.moneyCostAll = value;
				SingleMono<UnLockManager>.Instance.OnMoneyCost(this.moneyCostAll);
			}
		}
	}

	public enum GameState
	{
		Ready,
		Playing,
		Result
	}

	public GameManager.ProgramRunMode programRunMode;

	/// <summary>
	/// Counts ready screens down to the next full-screen ad in Game_SDKFunc mode.
	/// </summary>
	private int AdsCount = 5;

	[NonSerialized]
	public Bullet bullet;

	public GameManager.DevelopStr developData;

	/// <summary>
	/// Set once the saved data is merged. Until then, the Money and GameLevel setters leave other
	/// managers alone.
	/// </summary>
	[NonSerialized]
	public bool InitFinish;

	[NonSerialized]
	public bool LoginMoneyOccur;

	public GameManager.GameState gameState;

	/// <summary>
	/// Invoked by the transitions after the named singletons' own handlers. ADS subscribes to all
	/// three.
	/// </summary>
	public Action GameStart;

	public Action GameReady;

	public Action GameResult;

	/// <summary>
	/// Set at the result when randomSkin is on, and used up at the next ready screen to switch
	/// theme.
	/// </summary>
	private bool needRandom;

	public GameManager.SkinStr[] skinStrs_
	{
		get
		{
			return this.developData.skinStrs;
		}
	}

	[ContextMenu("TTScene0")]
	public void TTScene0()
	{
		this.SetSkin(this.skinStrs_[0]);
	}

	[ContextMenu("TTScene1")]
	public void TTScene1()
	{
		this.SetSkin(this.skinStrs_[1]);
	}

	/// <summary>
	/// Returns null when the skin's scene is already active, and callers read null as no load
	/// started. Otherwise it returns the running coroutine, which a caller can yield to wait for
	/// the load.
	/// </summary>
	public Coroutine SetSkin(GameManager.SkinStr skinStr)
	{
		if (skinStr.sceneName == SceneManager.GetActiveScene().name)
		{
			return null;
		}
		return base.StartCoroutine(this.SetSkinI(skinStr));
	}

	/// <summary>
	/// Saves curSkin without touching the timestamp, loads the scene non-additively, waits 0.1 s of
	/// real time, then re-enters the ready state.
	/// </summary>
	private IEnumerator SetSkinI(GameManager.SkinStr skinStr)
	{
		this.developData.curSkin = skinStr.sceneName;
		this.SaveData(false);
		AsyncOperation ao = SceneManager.LoadSceneAsync(skinStr.sceneName);
		yield return ao;
		yield return new WaitForSecondsRealtime(0.1f);
		this.ToGameReady();
		yield break;
	}

	[ContextMenu("ResetDevelopData")]
	public void ResetDevelopData()
	{
		// Deletes every PlayerPrefs key, not only developData.
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Once per unscaled second, if the state is Playing but the Player component is disabled, the
	/// start transition runs again.
	/// </summary>
	private IEnumerator gameHelpProcess()
	{
		for (;;)
		{
			yield return new WaitForSecondsRealtime(1f);
			if (this.gameState == GameManager.GameState.Playing && !SingleMono<Player>.Instance.enabled)
			{
				this.ToGameStart();
			}
		}
	}

	private IEnumerator Start()
	{
		base.StartCoroutine(this.gameHelpProcess());
		// SkinsWeapon.Instance is read below, so this scene must finish loading first.
		AsyncOperation ao_skinsWeapon = SceneManager.LoadSceneAsync("SkinsWeapon", LoadSceneMode.Additive);
		yield return ao_skinsWeapon;
		base.StartCoroutine(this.SaveDayTime());
		// Merge: saved entries copy only their Enable flag onto the default entry with the same
		// sceneName. Saved entries with no match are dropped, and unmatched defaults keep their
		// Inspector flag. For example, defaults A, B and a save of A (enabled), C leave A enabled,
		// B unchanged and C gone.
		string s = PlayerPrefs.GetString("developData");
		if (!string.IsNullOrEmpty(s))
		{
			// The copies are taken first, because the overwrite replaces both arrays with the
			// saved ones.
			GameManager.SkinStr[] skins = new GameManager.SkinStr[this.developData.skinStrs.Length];
			for (int j = 0; j < skins.Length; j++)
			{
				skins[j] = new GameManager.SkinStr(this.developData.skinStrs[j]);
			}
			SkinsWeaponStr[] weapons = new SkinsWeaponStr[SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs.Length];
			for (int i = 0; i < weapons.Length; i++)
			{
				weapons[i] = new SkinsWeaponStr(SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs[i]);
			}
			// JsonUtility writes fields directly, so no property setter runs here. Fields absent
			// from the JSON keep their current values.
			JsonUtility.FromJsonOverwrite(s, this.developData);
			GameManager.SkinStr[] savedSkins = this.developData.skinStrs;
			for (int k = 0; k < savedSkins.Length; k++)
			{
				GameManager.SkinStr item = savedSkins[k];
				GameManager.SkinStr skin = skins.FirstOrDefault((GameManager.SkinStr q) => q.sceneName == item.sceneName);
				if (skin != null)
				{
					skin.Enable = item.Enable;
				}
			}
			SkinsWeaponStr[] savedWeapons = this.developData.skinsWeaponStrs;
			for (int l = 0; l < savedWeapons.Length; l++)
			{
				SkinsWeaponStr item = savedWeapons[l];
				SkinsWeaponStr weapon = weapons.FirstOrDefault((SkinsWeaponStr q) => q.sceneName == item.sceneName);
				if (weapon != null)
				{
					weapon.Enable = item.Enable;
				}
			}
			this.developData.skinStrs = skins;
			SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs = weapons;
		}
		// From here on, the Money and GameLevel setters reach MoneyShow and UnLockManager.
		this.InitFinish = true;
		Coroutine load = null;
		if (this.developData.randomSkin)
		{
			// Only enabled skins are candidates for the random theme.
			GameManager.SkinStr[] value = (from q in this.skinStrs_
			where q.Enable == true
			select q).ToArray<GameManager.SkinStr>();
			yield return load = this.RandomSkin(value);
		}
		else if (!string.IsNullOrEmpty(this.developData.curSkin))
		{
			GameManager.SkinStr find = this.skinStrs_.FirstOrDefault((GameManager.SkinStr q) => q.sceneName == this.developData.curSkin);
			if (find != null)
			{
				yield return load = this.SetSkin(find);
			}
		}
		// A theme load has already shown the ready screen.
		if (load == null)
		{
			this.ToGameReady();
		}
		// The timestamp is written and parsed in the current culture's date format.
		DateTime lastTime;
		if (!string.IsNullOrEmpty(this.developData.LastGameDataTime) && DateTime.TryParse(this.developData.LastGameDataTime, out lastTime))
		{
			TimeSpan offTime = DateTime.Now - lastTime;
			// Assigning Money to itself after init takes the equal branch. This refreshes the
			// money display and re-sends MoneyCostAll to UnLockManager.
			this.developData.Money = this.developData.Money;
			// The cast truncates to whole minutes, so less than one minute offline shows nothing.
			ulong totalMinutes = (ulong)offTime.TotalMinutes;
			if (totalMinutes != 0UL)
			{
				totalMinutes = ((totalMinutes > 360UL) ? 360UL : totalMinutes);
				// The minutes are capped at 360, then scaled by MoneyP percent and OffLineMoneyP
				// percent. For example, 90 minutes with 150 and 50 gives 67.5, truncated to 67.
				uint got = (uint)(totalMinutes * (uint)this.developData.MoneyP / 100f * (uint)this.developData.OffLineMoneyP / 100f);
				SingleMono<OffLineGot>.Instance.Show(got);
			}
		}
		yield break;
	}

	/// <summary>
	/// Saves with a fresh timestamp every ten unscaled seconds. Offline time is measured from the
	/// last such save.
	/// </summary>
	private IEnumerator SaveDayTime()
	{
		for (;;)
		{
			yield return new WaitForSecondsRealtime(10f);
			this.SaveData(true);
		}
	}

	/// <summary>
	/// A Result request is ignored unless the state is Playing, and gameState then stays as it was.
	/// Transitions called directly from elsewhere in this class do not update gameState.
	/// </summary>
	public void ChangeState(GameManager.GameState t)
	{
		switch (t)
		{
		case GameManager.GameState.Ready:
			this.ToGameReady();
			break;
		case GameManager.GameState.Playing:
			this.ToGameStart();
			break;
		case GameManager.GameState.Result:
			if (this.gameState != GameManager.GameState.Playing)
			{
				return;
			}
			this.ToGameResult();
			break;
		}
		this.gameState = t;
	}

	/// <summary>
	/// Handlers run in a fixed order: menu, creator, player, relive area, then listeners.
	/// </summary>
	private void ToGameStart()
	{
		SingleMono<GameMenu>.Instance.OnGameStart();
		SingleMono<Creater>.Instance.OnGameStart();
		SingleMono<Player>.Instance.OnGameStart();
		SingleMono<ReliveArea>.Instance.OnGameStart();
		if (this.GameStart != null)
		{
			this.GameStart();
		}
	}

	/// <summary>
	/// With one entry, it loads that skin, or returns null if its scene is already active.
	/// Otherwise it draws again recursively until the pick differs from the active scene, so the
	/// theme changes.
	/// </summary>
	private Coroutine RandomSkin(GameManager.SkinStr[] r)
	{
		if (r.Length == 1)
		{
			return this.SetSkin(r[0]);
		}
		GameManager.SkinStr skinStr = r[UnityEngine.Random.Range(0, r.Length)];
		if (skinStr.sceneName == SceneManager.GetActiveScene().name)
		{
			return this.RandomSkin(r);
		}
		return this.SetSkin(skinStr);
	}

	[ContextMenu("SetDaTime")]
	public void SetDaTime()
	{
		// Backdates the timestamp 20 days and writes directly, so the next start gives the full
		// 360-minute amount.
		this.developData.LastGameDataTime = DateTime.Now.AddDays(-20.0).ToString();
		PlayerPrefs.SetString("developData", JsonUtility.ToJson(this.developData));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A pending random switch is started but not waited for. Its load calls this method again when
	/// it finishes.
	/// </summary>
	private void ToGameReady()
	{
		SingleMono<SkinsWeapon>.Instance.SetSkin(this.developData.curSkinWeapon);
		if (this.needRandom)
		{
			this.needRandom = false;
			GameManager.SkinStr[] r = (from q in this.skinStrs_
			where q.Enable == true
			select q).ToArray<GameManager.SkinStr>();
			this.RandomSkin(r);
		}
		SingleMono<Player>.Instance.OnGameReady();
		SingleMono<Creater>.Instance.OnGameReady();
		SingleMono<GameMenu>.Instance.OnGameReady();
		if (this.GameReady != null)
		{
			this.GameReady();
		}
		// The ad counter moves only when no relive was used. Starting from 5, it counts down to 0
		// over five ready screens. In Game_SDKFunc mode the sixth shows an ad and resets the
		// counter to 2, so every third screen after that shows one.
		if (!SingleMono<ReliveArea>.Instance.hasBenUseRelive)
		{
			if (this.programRunMode == GameManager.ProgramRunMode.Game_SDKFunc && this.AdsCount <= 0)
			{
				this.AdsCount = 2;
				TJAds.ShowNormal();
			}
			else
			{
				this.AdsCount--;
			}
		}
	}

	private void ToGameResult()
	{
		SingleMono<Creater>.Instance.OnGameResult();
		SingleMono<GameMenu>.Instance.OnGameResult();
		SingleMono<Player>.Instance.OnGameResult();
		if (this.GameResult != null)
		{
			this.GameResult();
		}
		Vector2 levelProcessFact = SingleMono<Creater>.Instance.LevelProcessFact;
		// When x is below y, the attempt counts toward TryMoreHelp. Otherwise the level rises,
		// which notifies UnLockManager, and ToGameLvUp clears the counter.
		if (levelProcessFact.x < levelProcessFact.y)
		{
			this.developData.TryMoreHelp++;
		}
		else
		{
			this.developData.GameLevel++;
			this.ToGameLvUp();
		}
		this.SaveData(true);
		if (this.developData.randomSkin)
		{
			this.needRandom = true;
		}
	}

	/// <summary>
	/// Passing false keeps the previous timestamp, so offline time is not reset.
	/// </summary>
	public void SaveData(bool saveTime = true)
	{
		if (saveTime)
		{
			this.developData.LastGameDataTime = DateTime.Now.ToString();
		}
		// Copies SkinsWeapon's current list so weapon unlocks are saved along with everything
		// else.
		this.developData.skinsWeaponStrs = SingleMono<SkinsWeapon>.Instance.skinsWeaponStrs;
		PlayerPrefs.SetString("developData", JsonUtility.ToJson(this.developData));
		PlayerPrefs.Save();
	}

	private void ToGameLvUp()
	{
		this.developData.TryMoreHelp = 0;
	}

	public void VoiceOn()
	{
		this.developData.voiceMute = false;
		this.SaveData(true);
		// This version mutes the AudioSource, while AudioManager changes the volume instead.
		base.GetComponent<AudioSource>().mute = false;
	}

	public void VoiceOff()
	{
		this.developData.voiceMute = true;
		this.SaveData(true);
		base.GetComponent<AudioSource>().mute = true;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		}
	}
}
