/*
 * Tilts the object according to its horizontal movement, checking every 0.02 seconds. Each check
 * compares the current x position with the x stored at the previous check. It applies the rotation
 * `ro` when moving right, `-ro` when moving left, and no rotation otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FighterControl : MonoBehaviour
{
    private float x;
    public Vector3 ro;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        x = transform.position.x;
        while (true)
        {
            float move = transform.position.x - x;
            // The 0.01 dead zone keeps tiny jitters from flipping the tilt. For example, a shift
            // of 0.005 between checks counts as standing still.
            if (move > 0.01f)
            {
                transform.rotation = Quaternion.Euler(ro);
            }
            else if (move < -0.01f)
            {
                transform.rotation = Quaternion.Euler(-ro);

            }
            else
            {
                transform.rotation = Quaternion.Euler(Vector3.zero);
            }
            x = transform.position.x;

            yield return new WaitForSeconds(0.02f);
        }
    }

}
