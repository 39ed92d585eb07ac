/*
 * Narrows a UI bar from its starting width to minLength over ShrinkTime seconds, then destroys it
 * DestroyAfterShrink seconds later.
 */
using UnityEngine;

namespace Effect
{
	public class BoomShrink : MonoBehaviour
	{
		public float ShrinkTime = 1f;

		public float minLength = 7f;

		public float DestroyAfterShrink = 0.5f;

		private RectTransform rectTransform;

		private float max;

		private float t;

		private void Start()
		{
			this.rectTransform = base.GetComponent<RectTransform>();
			this.max = this.rectTransform.sizeDelta.x;
		}

		private void Update()
		{
			this.t += Time.deltaTime;
			Vector2 sizeDelta = this.rectTransform.sizeDelta;
			// Lerp clamps the fraction at 1, so the width holds at minLength during the extra
			// wait. With max 40 and ShrinkTime 1, at t = 0.5 the width is 23.5.
			sizeDelta.x = Mathf.Lerp(this.max, this.minLength, this.t / this.ShrinkTime);
			this.rectTransform.sizeDelta = sizeDelta;
			if (this.t > this.ShrinkTime + this.DestroyAfterShrink)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
