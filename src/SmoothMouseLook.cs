/*
 * While the right button is held, mouse motion adds to a velocity that keeps 90% of itself each
 * frame. The object turns about its own up and right axes by that velocity, so turning eases out
 * after release.
 */
using UnityEngine;

public class SmoothMouseLook : MonoBehaviour
{
	private Vector3 mouseAccel = Vector3.zero;

	private void Update()
	{
		float x = 0f;
		float y = 0f;
		if (Input.GetMouseButton(1))
		{
			x = Input.GetAxis("Mouse X");
			y = -Input.GetAxis("Mouse Y");
		}
		this.mouseAccel += new Vector3(x, y, 0f);
		this.mouseAccel *= 0.9f;
		transform.RotateAround(transform.position, transform.up, this.mouseAccel.x);
		transform.RotateAround(transform.position, transform.right, this.mouseAccel.y);
	}

	private void Start()
	{
	}
}
