/*
 * Shows one daily quest as a grid row in one of three states: claimed, claimable or in progress.
 * Depending on the quest's operate type, Init subscribes to Main's DoTap or BossDefeat event, and
 * each event refreshes the row from questModel. Select claims the reward once. The owner must call
 * PrepareForDestroy before destroying the row so that the matching handler is removed.
 */
using UnityEngine;

public class QuestItem : MonoBehaviour
{
	public UISprite questSprite;
	public UILabel nameLabel;
	public UILabel detailLabel;
	public UIButton claimButton;
	public UILabel progressLabel;
	public UILabel rewardLabel;
	public GameObject progressGo;
	public GameObject completeGo;
	public GameObject newGo;

	QuestModel questModel;

    public QuestItem()
	{
	}

	public void Init(QuestModel questModel)
	{
		this.questModel = questModel;
		nameLabel.text = questModel.name;
		detailLabel.text = questModel.detail;
		progressLabel.text = questModel.current + " / " + questModel.target;
		rewardLabel.text = questModel.reward.ToString("N0");
		SetupSkillImage();
		// In the claimed branch newGo is left untouched, so it keeps whatever state the prefab
		// gave it.
		if (questModel.isClaim)
		{
			completeGo.SetActive(true);
			claimButton.gameObject.SetActive(false);
			progressGo.SetActive(false);
		}
		else if(questModel.current >= questModel.target)
		{
			claimButton.gameObject.SetActive(true);
			progressGo.SetActive(false);
			completeGo.SetActive(false);
			newGo.SetActive(true);
		}
		else
		{
			claimButton.gameObject.SetActive(false);
			progressGo.SetActive(true);
			completeGo.SetActive(false);
			newGo.SetActive(false);
		}

		// listen to events
		if (questModel.operateType == QuestOperateType.TAP)
		{
			Main.instance.DoTap += DoTap;
		}
		else if (questModel.operateType == QuestOperateType.BOSS_DEFEAT)
		{
			Main.instance.BossDefeat += BossDefeat;
		}
	}

	public void SetupSkillImage()
	{
		if (questSprite.atlas.GetSprite(questModel.questName) != null)
		{
			questSprite.spriteName = questModel.questName;
		}
	}

	public void Select()
	{
		// isClaim is set before diamonds are granted, so a second press cannot pay twice.
		if (!questModel.isClaim)
		{
			questModel.isClaim = true;
			claimButton.gameObject.SetActive(false);
			completeGo.SetActive(true);
			newGo.SetActive(false);
			GoogleAnalytics.Client.SendEventHit("Achievements", "Achieve Quest : " + questModel.questName, "Achieve Quest : " + questModel.questName, 1);
			Main.instance.AddDiamond(questModel.reward);
			Main.instance.ClaimQuestReward();
		}
	}

	void DoTap()
	{
		UpdateQuestProgress();
	}

	void BossDefeat()
	{
		UpdateQuestProgress();
	}

	/// <summary>
	/// Reads questModel.current without changing it. Once the target is reached, the row switches
	/// to claimable unless the quest is already claimed.
	/// </summary>
	void UpdateQuestProgress()
	{
		if (questModel.current >= questModel.target)
		{
			if (!questModel.isClaim)
			{
				claimButton.gameObject.SetActive(true);
				progressGo.SetActive(false);
				completeGo.SetActive(false);
				newGo.SetActive(true);
			}
		}
		else
		{
			progressLabel.text = questModel.current + " / " + questModel.target;
		}
	}

	/// <summary>
	/// Removes the same single handler that Init added, chosen by the same operate type test.
	/// </summary>
	public void PrepareForDestroy()
	{
		if (questModel.operateType == QuestOperateType.TAP)
		{
			Main.instance.DoTap -= DoTap;
		}
		else if (questModel.operateType == QuestOperateType.BOSS_DEFEAT)
		{
			Main.instance.BossDefeat -= BossDefeat;
		}
	}
}
