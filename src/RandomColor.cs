/*
 * On Awake it picks one colour from colors and applies it to every target image, keeping each
 * image's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomColor : MonoBehaviour
{
	public Image[] targets;

	public Color[] colors;

	private void Awake()
	{
		Color color = this.colors[Random.Range(0, this.colors.Length)];
		foreach (Image image in this.targets)
		{
			color.a = image.color.a;
			image.color = color;
		}
	}
}
