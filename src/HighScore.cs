using UnityEngine;
using UnityEngine.UI;

public class HighScore : MonoBehaviour
{
    private Text text;
    // Start is called before the first frame update
    void Start()
    {
        text=GetComponent<Text>();
    }

    /// <summary>
    /// Start must have cached the Text component before the first Update calls this.
    /// </summary>
    private void FreshScore()
    {
        text.text =MoneyShow.NumberBigToString(SingleMono<GameManager>.Instance.developData.MaxScore);

    }

    // Update is called once per frame
    void Update()
    {
        // Polls every frame, so the text follows MaxScore without any event.
        FreshScore();
    }
}
