/*
 * Runs a reward popup for a treasure. Init shows the name, the formatted value and a gold or
 * diamond icon. Declining closes the popup with no reward. Watching passes ShowRecieveButton to
 * AdsManager as a callback, which swaps the No and Watch buttons for a Receive button that grants
 * the reward.
 */
using UnityEngine;
using System;

public class AdController : MonoBehaviour
{
	public UILabel rewardNameLabel;
	public UILabel rewardValLabel;
	public UISprite rewardSprite;
	public GameObject noButton;
	public GameObject watchButton;
	public GameObject recieveButton;
	private TreasureModel treasureModel;

    public AdController()
	{
	}

	public void Init(TreasureModel treasureModel)
	{
		this.treasureModel = treasureModel;
		rewardNameLabel.text = treasureModel.name;
		rewardValLabel.text = Main.instance.HumanReadableValueCount(treasureModel.value);
		// Any type other than GOLD gets the diamond icon, which matches SelectRecieve, where every
		// non-gold treasure is added as diamonds.
		if (treasureModel.type == TreasureType.GOLD)
		{
			rewardSprite.spriteName = "GoldConverter";
		}
		else
		{
			rewardSprite.spriteName = "Diamonds5";
		}
	}

	public void SelectNo()
	{
		Destroy(gameObject);
	}

	public void SelectWatch()
	{
		AdsManager.ShowVideoAds(null, ShowRecieveButton);
	}

	void ShowRecieveButton()
	{
		noButton.SetActive(false);
		watchButton.SetActive(false);
		recieveButton.SetActive(true);
	}

	/// <summary>
	/// Grants the treasure value as gold spread over 5 coins, or as diamonds, then closes the popup.
	/// </summary>
	public void SelectRecieve()
	{
		if (treasureModel.type == TreasureType.GOLD)
		{
			Main.instance.SpawnGoldCoinWithCoinCount(treasureModel.value, 5); 
		}
		else
		{
			Main.instance.AddDiamond(treasureModel.value);
		}
		Destroy(gameObject);
	}
}
