/*
 * Sets an Image or Text colour from a hex string given without the leading '#', such as "FF8800".
 * Each setter does nothing when its flag is off or parsing fails. Components are fetched in Start
 * only for the flags that are on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelpFunc : MonoBehaviour
{
	private Image image;

	private Text text;

	public bool textOn;

	public bool imageOn = true;

	private void Start()
	{
		if (this.imageOn)
		{
			this.image = base.GetComponent<Image>();
		}
		if (this.textOn)
		{
			this.text = base.GetComponent<Text>();
		}
	}

	public void SetImageColor(string c)
	{
		if (!this.imageOn)
		{
			return;
		}
		Color b;
		if (ColorUtility.TryParseHtmlString("#" + c, out b))
		{
			this.image.color = b;
		}
	}

	public void SetTextColor(string c)
	{
		if (!this.textOn)
		{
			return;
		}
		Color b;
		if (ColorUtility.TryParseHtmlString("#" + c, out b))
		{
			this.text.color = b;
		}
	}
}
