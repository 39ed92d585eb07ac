/*
 * A component whose Start and Update bodies are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class __MoneyGot_RandomColor : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
