/*
 * A coin burst. Show activates the panel and spawns coins for each InsStr entry in order. Each
 * coin flies from the panel centre to a random point between the corners LD and RU, rests, shrinks
 * and is destroyed. The last coin of the last entry closes the panel, and spawning is spread over
 * several frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoldGot : SingleMono<GoldGot>
{
	[System.Serializable]
	public class InsStr
	{
		public Image prefab;

		public int count;
	}

	public InsStr[] insStrs;

	public Transform LD;

	public Transform RU;

	private float xa;

	private float xb;

	private float ya;

	private float yb;

	public Color[] colors = new Color[]
	{
		Color.white
	};

	public int everyWave = 10;

	public float moveTime = 0.5f;

	public float stillTime = 1f;

	public float invisibleTime = 0.5f;

	/// <summary>
	/// The panel hides itself, and the corner world positions are read once here, so moving LD or
	/// RU later has no effect.
	/// </summary>
	private void Start()
	{
		base.gameObject.SetActive(false);
		this.xa = this.LD.position.x;
		this.ya = this.LD.position.y;
		this.xb = this.RU.position.x;
		this.yb = this.RU.position.y;
	}

	[ContextMenu("Show")]
	public void Show()
	{
		base.gameObject.SetActive(true);
		base.StartCoroutine(this.process());
	}

	private IEnumerator process()
	{
		int OneWaveIteration = 0;
		// Waits one frame before spawning.
		yield return 0;
		for (int ii = 0; ii < this.insStrs.Length; ii++)
		{
			bool lastEntry = ii == this.insStrs.Length - 1;
			GoldGot.InsStr item = this.insStrs[ii];
			int i = 0;
			while (i < item.count)
			{
				// If the last entry's count is zero, no coin carries the closing flag and the
				// panel stays active.
				bool lastCoin = i == item.count - 1;
				Image ins = Object.Instantiate<Image>(item.prefab);
				ins.transform.SetParent(base.transform);
				ins.transform.localScale = Vector3.one;
				ins.transform.localPosition = Vector3.zero;
				ins.transform.localRotation = Quaternion.Euler(Vector3.forward * Random.Range(0, 360));
				ins.gameObject.SetActive(true);
				base.StartCoroutine(this.moveProcess(ins.transform, lastEntry && lastCoin));
				OneWaveIteration++;
				// The counter must exceed everyWave before a yield, so each batch creates
				// everyWave + 1 coins. With 10 and 25 coins, the batches are 11, 11 and 3.
				if (OneWaveIteration > this.everyWave)
				{
					OneWaveIteration = 0;
					yield return 0;
				}
				i++;
			}
		}
		yield break;
	}

	private Vector3 randomPos()
	{
		return new Vector3(Random.Range(this.xa, this.xb), Random.Range(this.ya, this.yb));
	}

	private IEnumerator moveProcess(Transform obj, bool fin = false)
	{
		Vector3 sourcePos = obj.position;
		Vector3 targetPos = this.randomPos();
		float mTime = 0f;
		while (mTime < this.moveTime)
		{
			yield return 0;
			mTime += Time.deltaTime;
			// Lerp clamps the fraction, so an overshooting last frame still lands exactly on the
			// target.
			obj.position = Vector3.Lerp(sourcePos, targetPos, mTime / this.moveTime);
		}
		yield return new WaitForSeconds(this.stillTime);
		float ivTime = 0f;
		while (ivTime < this.invisibleTime)
		{
			yield return 0;
			ivTime += Time.deltaTime;
			obj.localScale = Vector3.one * (1f - ivTime / this.invisibleTime);
		}
		Object.Destroy(obj.gameObject);
		if (fin)
		{
			// Deactivating the panel also stops any coroutines still running on it.
			this.Close();
		}
		yield break;
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}
}
