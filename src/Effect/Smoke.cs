/*
 * Each time it is enabled, it spawns BlockCount copies of BlockPrefab as children. Each copy
 * slides outward in a random direction with a random size and rotation. The whole effect, children
 * included, is destroyed after DestroyTime seconds.
 */
using UnityEngine;

namespace Effect
{
	public class Smoke : EffectBase
	{
		public GameObject BlockPrefab;

		public int BlockCount = 5;

		public Vector2 BlockPosRange = new Vector2(10f, 30f);

		public Vector2 BlockSizeRange = new Vector2(10f, 30f);

		public float DestroyTime = 0.6f;

		private void OnEnable()
		{
			base.transform.localScale = Vector3.one;
			for (int i = 0; i < this.BlockCount; i++)
			{
				GameObject block = Object.Instantiate<GameObject>(this.BlockPrefab);
				block.SetActive(true);
				block.transform.SetParent(base.transform);
				Mover mover = block.AddComponent<Mover>();
				mover.a = base.transform.position;
				// The end point lies a random distance from BlockPosRange, scaled by
				// SizeHelper.OneLength, along a random unit direction.
				mover.b = base.transform.position + Tools.RandomDir() * Random.Range(this.BlockPosRange.x, this.BlockPosRange.y) * SizeHelper.OneLength;
				// The slide ends 0.1 s before destruction, so each block rests at its end point.
				// With DestroyTime 0.6, each slide lasts 0.5 s.
				mover.During = this.DestroyTime - 0.1f;
				block.transform.GetComponent<RectTransform>().sizeDelta = Vector2.one * Random.Range(this.BlockSizeRange.x, this.BlockSizeRange.y);
				block.transform.rotation = Quaternion.Euler(Vector3.forward * Random.Range(0, 180));
				block.transform.localScale = Vector3.one;
			}
			Tools.DestroyDelayT(this, this.DestroyTime);
		}
	}
}
