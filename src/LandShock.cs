/*
 * On hitting an object tagged Ball, it damages the ball, fires ShockManager's ShockV trigger and
 * spawns CollisionEffect on the Creater canvas at the first contact point.
 */
using Effect;
using UnityEngine;

public class LandShock : MonoBehaviour
{
	public GameObject CollisionEffect;

	private Transform canvasTransform;

	private void Start()
	{
		this.canvasTransform = SingleMono<Creater>.Instance.canvas.transform;
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Ball")
		{
			Ball ball = collision.gameObject.GetComponent<Ball>();
			// Damage is a truncated tenth of Number: 25 gives 2, and anything under 10 gives 0 and
			// skips the call.
			int num = (int)(ball.Number * 0.1f);
			if (num > 0)
			{
				ball.Damage(num);
			}
			SingleMono<ShockManager>.Instance.Excute(true);
			GameObject effect = Object.Instantiate<GameObject>(this.CollisionEffect);
			effect.transform.SetParent(this.canvasTransform);
			effect.transform.position = collision.contacts[0].point;
			effect.SetActive(true);
		}
	}
}
