/*
 * Counts down `reviveTime` real seconds from each enable and shows the remaining seconds. When
 * time runs out, it clicks its own `Button`.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimerDown : MonoBehaviour
{

    public Text txt;
    private float startTime;
    public int reviveTime=3;
    
    private void Start()
    {
    }
    void OnEnable()
    {
        startTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        // `startTime` is set to 0 after firing, so the click happens only once per enable.
        if (startTime > 0)
        {
            float m = Time.realtimeSinceStartup;
            if (m - startTime >= reviveTime)
            {
                gameObject.GetComponent<Button>().onClick.Invoke();
                startTime = 0;
            }
            else
            {
                // The whole elapsed seconds are subtracted. For example, with `reviveTime` 3 and
                // 1.4 s elapsed, the label shows 2.
                txt.text = $"复活\n{reviveTime - (int)(m - startTime)}";
            }
        }
    }
}
