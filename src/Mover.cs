/*
 * Each frame it moves the object from a toward b, reaching b after During seconds. Lerp clamps, so
 * the object then stays at b.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
	[System.NonSerialized]
	public Vector3 a;

	[System.NonSerialized]
	public Vector3 b;

	public float During;

	private float t;

	private void Update()
	{
		this.t += Time.deltaTime;
		base.transform.position = Vector3.Lerp(this.a, this.b, this.t / this.During);
	}
}
