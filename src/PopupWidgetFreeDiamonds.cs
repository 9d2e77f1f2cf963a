/*
 * CloseWindow destroys the linked popupGo when it is set, then logs a message; it changes no
 * currency itself.
 */
using UnityEngine;

public class PopupWidgetFreeDiamonds : MonoBehaviour 
{
	public UISprite popupImageBg;
	public UISprite popupImage;
	public UILabel popupLabel;
	public UIButton popupButton;

	public GameObject popupGo;

	public void CloseWindow()
	{
		if(popupGo != null) {
			Destroy(popupGo);
		}

		Debug.Log("=== Reward 10 diamonds after watching video ads ===");
	}
}
