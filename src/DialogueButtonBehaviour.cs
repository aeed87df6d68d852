/*
 * Recolours a button's text while the pointer is over it, using enterColor on enter and exitColor
 * on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueButtonBehaviour : MonoBehaviour
{
	#region Members

	public Text textComponent;
	public Color enterColor = Color.yellow;
	public Color exitColor = Color.white;

	#endregion

	#region Methods

	public void OnPointerEnter()
	{
		textComponent.color = enterColor;
	}

	public void OnPointerExit()
	{
		textComponent.color = exitColor;
	}

	#endregion
}
