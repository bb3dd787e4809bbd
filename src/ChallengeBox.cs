/*
 * Sets up one stage-select button. It sets the label and tap callback, colours a cleared box
 * orange with white text and any other box white with dark text, and disables the box when asked.
 * The crown is tinted yellow or grey and hidden for the "Ex" box.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class ChallengeBox : MonoBehaviour
{
	[SerializeField] private Text numberText = default;
	[SerializeField] private Button button = default;
    [SerializeField] private Image crownImage = default;

	internal void Init(string displayText, Action onTap, bool isCleared, bool isDisabled, bool crowned)
	{
		numberText.text = displayText;
		button.onClick.AddListener(() => onTap());
		if (isCleared)
		{
			button.image.color = new Color32(255, 124, 3, 255);
			numberText.color = Color.white;
		}
		else
		{
			button.image.color = Color.white;
			numberText.color = new Color(0.2f, 0.2f, 0.2f);
		}
		button.interactable = !isDisabled;

		if(displayText == "Ex")
		{
            crownImage.gameObject.SetActive(false);
        }

        crownImage.color = crowned ? Color.yellow : new Color(0.3f, 0.3f, 0.3f);
    }
}
