using System.Collections;
using UnityEngine;

namespace Effect
{
	internal static class Tools
	{
		/// <summary>
		/// Picks one of four quadrants and blends its two bounding axes, giving a unit vector in
		/// the XY plane.
		/// </summary>
		public static Vector3 RandomDir()
		{
			Vector3 a;
			Vector3 rhs = a = Vector3.right;
			switch (Random.Range(1, 5))
			{
			case 1:
				a = Vector3.right;
				rhs = Vector3.up;
				break;
			case 2:
				a = Vector3.up;
				rhs = Vector3.left;
				break;
			case 3:
				a = Vector3.left;
				rhs = Vector3.down;
				break;
			case 4:
				a = Vector3.down;
				rhs = Vector3.right;
				break;
			}
			return Vector3.Lerp(a, rhs, Random.Range(0f, 1f)).normalized;
		}

		/// <summary>
		/// The coroutine runs on the host, so disabling the host first cancels the destroy.
		/// </summary>
		public static void DestroyDelayT(MonoBehaviour m, float destroyTime)
		{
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
