/*
 * On start it shows only the first of five child objects, resets the scale to one, fires the
 * ShockManager's ShockH trigger and hides every circle. It then destroys itself after DestroyTime
 * seconds, which is 2 by default.
 */
using System.Collections;
using UnityEngine;

namespace Effect
{
	public class Boom : EffectBase
	{
		public Transform[] Cicles;

		[Space(30f)]
		public BoomShrink boomShrinkPrefab;

		public float CirclesOffset = 1f;

		public int ShrinkBarCount = 12;

		public Vector2 BarLengthRange;

		public float BarMinPos = 30f;

		public float BarMovePos = 30f;

		[Space(30f)]
		public GameObject BlockPrefab;

		public int BlockCount = 12;

		public Vector2 BlockPosRange = new Vector2(0f, 10f);

		public Vector2 BlockSizeRange = new Vector2(20f, 60f);

		public float DestroyTime = 2f;

		/// <summary>
		/// Start runs as a coroutine, so the wait does not block the frame. The transform needs at
		/// least five children, or GetChild throws.
		/// </summary>
		private IEnumerator Start()
		{
			this.transform.GetChild(0).gameObject.SetActive(true);
			this.transform.GetChild(1).gameObject.SetActive(false);
			this.transform.GetChild(2).gameObject.SetActive(false);
			this.transform.GetChild(3).gameObject.SetActive(false);
			this.transform.GetChild(4).gameObject.SetActive(false);
			this.transform.localScale = Vector3.one;
			// Passing false selects the ShockH trigger rather than ShockV.
			SingleMono<ShockManager>.Instance.Excute(false);
			for (int i = 0; i < this.Cicles.Length; i++)
			{
				this.Cicles[i].gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(this.DestroyTime);
			Object.Destroy(base.gameObject);
			yield break;
		}
	}
}
