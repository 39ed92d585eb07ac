using UnityEngine;

public class SmoothMouseLook : MonoBehaviour
{
	private Vector3 mouseAccel = Vector3.zero;

	private void Update()
	{
		float d = 0f;
		float d2 = 0f;
		float d3 = 1f;
		if (Input.GetMouseButton(1))
		{
			d = d3 * Input.GetAxis("Mouse X");
			d2 = d3 * Input.GetAxis("Mouse Y") * -1f;
		}
		this.mouseAccel += new Vector3(d, d2, 0f);
		// Input builds up while the right button is held and decays 10% per frame, not per second,
		// so rotation eases out.
		this.mouseAccel *= 0.9f;
		Transform transform = base.transform;
		transform.RotateAround(transform.position, transform.up, this.mouseAccel.x);
		transform.RotateAround(transform.position, transform.right, this.mouseAccel.y);
	}

	private void Start()
	{
	}
}
