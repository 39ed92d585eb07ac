/*
 * Shared helpers for effects: a random unit direction, and a destroy delayed by a coroutine
 * running on the given behaviour.
 */
using System.Collections;
using UnityEngine;

namespace Effect
{
	internal static class Tools
	{
		public static Vector3 RandomDir()
		{
			Vector3 from;
			Vector3 to = from = Vector3.right;
			// The integer Range excludes 5, so one of four quadrants is picked. Blending between
			// its two axes and normalizing gives a length-1 direction inside that quadrant.
			switch (Random.Range(1, 5))
			{
			case 1:
				from = Vector3.right;
				to = Vector3.up;
				break;
			case 2:
				from = Vector3.up;
				to = Vector3.left;
				break;
			case 3:
				from = Vector3.left;
				to = Vector3.down;
				break;
			case 4:
				from = Vector3.down;
				to = Vector3.right;
				break;
			}
			return Vector3.Lerp(from, to, Random.Range(0f, 1f)).normalized;
		}

		public static void DestroyDelayT(MonoBehaviour m, float destroyTime)
		{
			// The coroutine runs on m, so deactivating m's GameObject first stops the pending
			// destroy.
			m.StartCoroutine(Tools.Wait(destroyTime, m));
		}

		private static IEnumerator Wait(float destroyTime, MonoBehaviour m)
		{
			yield return new WaitForSeconds(destroyTime);
			Object.Destroy(m.gameObject);
			yield break;
		}
	}
}
