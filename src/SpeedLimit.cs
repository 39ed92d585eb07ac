/*
 * Keeps a ball's speed within the enabled bounds whenever it collides with this object, rescaling
 * its Rigidbody2D velocity without changing direction.
 */
using UnityEngine;

public class SpeedLimit : MonoBehaviour
{
    public bool limitMin;
    public float minSpeed;
    public bool limitMax;
    public float maxSpeed;


    /// <summary>
    /// Ball speed is measured in SizeHelper.OneLength units, the same units as the replacement
    /// speed.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        switch (collision.gameObject.tag)
        {
            case "Ball":
                var b = collision.gameObject.GetComponent<Rigidbody2D>();
                var sc = b.velocity.magnitude / SizeHelper.OneLength;
                if (limitMin)
                {
                    // Example with OneLength 2 and minSpeed 5: a velocity of length 6 gives 3, so
                    // it becomes its direction times 10. A zero velocity stays zero, since its
                    // normalized vector is zero.
                    b.velocity = sc > minSpeed ? b.velocity : minSpeed * b.velocity.normalized * SizeHelper.OneLength;
                }
                if (limitMax)
                {
                    b.velocity = sc < maxSpeed ? b.velocity : maxSpeed * b.velocity.normalized * SizeHelper.OneLength;
                }
                break;
            default:
                break;
        }
    }
}
