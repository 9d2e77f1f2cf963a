/*
 * Offers to triple a pending gold collection by watching a video ad, showing the base amount and
 * three times that amount. Each exit path calls Main.instance.CollectGold once and destroys the
 * popup. It passes true only from the Receive button, which the ad callback reveals, and false
 * when the player declines or when the HandleVideoAdsNa callback runs.
 */
using UnityEngine;

public class AdControllerGoldCollector : MonoBehaviour
{
	public UILabel rewardNameLabel;
	public UILabel rewardValLabel;
	public UISprite rewardSprite;
	public GameObject noButton;
	public GameObject watchButton;
	public GameObject recieveButton;
	public GameObject popupWidgetVideoAdsNa;

    public AdControllerGoldCollector()
	{
	}

	public void Init(double Gold)
	{
		rewardNameLabel.text = "Boost from " + Main.instance.HumanReadableValueCount(Gold);
		// Example: for 1200 gold the labels read the formatted forms of 1200 and 3600.
		rewardValLabel.text = "To " + Main.instance.HumanReadableValueCount(Gold * 3);
		rewardSprite.spriteName = "GoldConverter";
	}

	public void SelectNo()
	{
		Main.instance.CollectGold(false);
		Destroy(gameObject);
	}

	public void SelectWatch()
	{
		AdsManager.ShowVideoAds(null, ShowRecieveButton, null, null, null, HandleVideoAdsNa);
	}

	void ShowRecieveButton()
	{
		noButton.SetActive(false);
		watchButton.SetActive(false);
		recieveButton.SetActive(true);
	}

	public void SelectRecieve()
	{
		Main.instance.CollectGold(true);
		Destroy(gameObject);
	}


    private void HandleVideoAdsNa()
    {
        Debug.Log("Video Ads : Call HandleVideoAdsNa() for Gold Collector");
        GameObject uiRoot = GameObject.Find("UI Root");
        // The notice is parented under the scene object named "UI Root", not under this popup, so
        // it survives the Destroy below.
        GameObject goReward = NGUITools.AddChild(uiRoot, popupWidgetVideoAdsNa);
        goReward.transform.localPosition = new Vector3(0, 180, 0);
        goReward.SetActive(true);

        Debug.Log("=== Show popup for Video Ads is not available ===");
       
		Main.instance.CollectGold(false);
		Destroy(gameObject);
    }
}
