/*
 * Sets one of two triggers on this object's Animator, ShockV when EffectV is true and ShockH
 * otherwise. The Animator is cached in Start, so calls must come after it.
 */
using UnityEngine;

namespace Effect
{
	public class ShockManager : SingleMono<ShockManager>
	{
		private Animator animator;

		private void Start()
		{
			this.animator = base.GetComponent<Animator>();
		}

		public void Excute(bool EffectV = false)
		{
			if (EffectV)
			{
				this.animator.SetTrigger("ShockV");
			}
			else
			{
				this.animator.SetTrigger("ShockH");
			}
		}
	}
}
