/*
 * Shows the icon on the ready screen and hides it at game start. Outside the plain Game run mode
 * it also shows a banner during play and removes it at the result. In Game mode the icon is only
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADS : SingleMonoDontDestroyOnLoad<ADS>
{

	public Image icon;

	private void Start()
	{
		if (SingleMono<GameManager>.Instance.programRunMode == GameManager.ProgramRunMode.Game)
		{
			this.icon.gameObject.SetActive(false);
		}
		else
		{
			// Two separate GameStart handlers are added, so starting a game both shows the banner
			// and closes the icon.
			SingleMono<GameManager>.Instance.GameStart += () =>
			{
				TJAds.ShowBanner();
			};
			SingleMono<GameManager>.Instance.GameResult += () =>
			{
				TJAds.RemoveBanner();
			};
			SingleMono<GameManager>.Instance.GameReady += () =>
			{
				this.Show();
			};
			SingleMono<GameManager>.Instance.GameStart += () =>
			{
				this.Close();
			};
		}
	}

	public void Show()
	{
		this.icon.gameObject.SetActive(true);
	}

	public void Click()
	{
	}

	public void Close()
	{
		this.icon.gameObject.SetActive(false);
	}
}
