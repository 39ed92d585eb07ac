using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Holds the result panel widgets. GameMenu.OnGameResult fills the texts and switches between
/// winPart and failedPart.
/// </summary>
public class GameResult : MonoBehaviour
{
    public Text score;
    public Text score1;
    public Text scoreMax;
    public Text LL;
    public Text LR;
    public Text PercentFinish;
    public Slider Process;
    public Transform Up;
    public Transform Down;

    public GameObject winPart;
    public GameObject failedPart;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
