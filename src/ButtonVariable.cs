/*
 * Wraps a Button's interactable flag so that setting it also recolors an optional image and text,
 * using activeColor when enabled and unactiveColor when disabled. Either target may be left
 * unassigned, because each is checked before use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonVariable : MonoBehaviour
{
	[SerializeField]
	private Image imageToRecolor;
	[SerializeField]
	private Text textToRecolor;
	public Button button;
	[SerializeField]
	private Color activeColor;
	[SerializeField]
	private Color unactiveColor;
	public bool interactable
	{
		get
		{
			return button.interactable;
		}
		set
		{
			button.interactable = value;
			if (value)
			{
				if (imageToRecolor)
				{
					imageToRecolor.color = activeColor;
				}
				if (textToRecolor)
				{
					textToRecolor.color = activeColor;
				}
			}
			else
			{
				if (imageToRecolor)
				{
					imageToRecolor.color = unactiveColor;
				}
				if (textToRecolor)
				{
					textToRecolor.color = unactiveColor;
				}
			}
		}
	}
}
