using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tip that pops up over the HUD ("0.30%", "KILL") and goes a second later.
/// </summary>
public class TipsUi : MonoBehaviour
{
	public Text text;
	public Color color;

	public void SetValue(string value)
	{
		text.text = value;
		text.color = color;
		Destroy(gameObject, 1f);
	}
}
