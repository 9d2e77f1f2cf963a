/*
 * Closing the popup adds 650 gold through Main.instance, then destroys popupGo if one is linked.
 */
using UnityEngine;

public class PopupWidget : MonoBehaviour 
{
	public UISprite popupImageBg;
	public UISprite popupImage;
	public UILabel popupLabel;
	public UIButton popupButton;

	public GameObject popupGo;

	public void CloseWindow()
	{
		Main.instance.AddGold(650);

		// Gold is still added when popupGo is unset.
		if(popupGo != null) {
			Destroy(popupGo);
		}

		Debug.Log("=== Reward 650 golds after unlock 2nd hero ===");
	}
}
