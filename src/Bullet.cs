/*
 * Moves a bullet each frame by its speed, scaled to screen units. The first bullet in a scene is
 * hidden and kept as the shared template. Hitting an edge destroys the bullet, and hitting a ball
 * damages it.
 */
using UnityEngine;


public class Bullet : MonoBehaviour
{
    public Vector2 speed;

    void Start()
    {
        transform.localScale = Vector3.one;
        if (GameManager.Instance.bullet == null)
        {
            GameManager.Instance.bullet = this;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        transform.Translate(speed * Time.deltaTime * SizeHelper.OneLength);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!enabled)
            return;

        switch (collision.tag)
        {
            case "Edge":
                Destroy(gameObject);
                break;
            case "Ball":
                Ball b = collision.GetComponent<Ball>();
                if (!b)
                    return;
                b.Damage(Player.Instance.FireDamage);
                // Destroy only takes effect at the end of the frame, so switching the component
                // off first makes the check at the top ignore any later trigger this frame and
                // stops a second ball being hit.
                enabled = false;
                Destroy(gameObject);
                break;
        }
    }


}
