/*
 * CloseWindow dismisses the notice by destroying popupGo when it is set, then logs that message.
 */
using UnityEngine;

public class PopupWidgetVideoAdsNa : MonoBehaviour 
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

		Debug.Log("=== Video Ads is not available ===");
	}
}
