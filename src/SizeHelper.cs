using UnityEngine;

public class SizeHelper : SingleMono<SizeHelper>
{
    public Transform One;
    public static float OneLength;
    // Start is called before the first frame update
    void Start()
    {
        // Static, so other scripts can read it without a reference. It stays 0 until this Start
        // has run.
        OneLength = Mathf.Abs(transform.position.x - One.position.x);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
