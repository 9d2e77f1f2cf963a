/*
 * A special skill row paid in diamonds. Init subscribes to Main's diamond updates, fills the
 * labels and fetches the SpecialSkill from Main to follow its detail changes. It then resumes a
 * countdown if the last activation is still running. Select spends the price, activates the skill
 * and counts down; at the end the button returns and isDoActive is cleared. SpecialWidget calls
 * PrepareForDestroy, which removes both subscriptions, before it destroys the row.
 */
using UnityEngine;
using System.Collections;

public class SpecialItem : MonoBehaviour 
{
	public UISprite skillSprite;
	public UILabel nameLabel;
	public UILabel detailLabel;
	public UIButton useButton;
	public GameObject activeTimeGo;
	
	public UILabel costLabel;
	public UILabel activeTimeLabel;

	private GameObject mainGameObject;

	private SpecialSkillModel specialSkillModel;
	private SpecialSkill specialSkill;

	public void Init(SpecialSkillModel specialSkillModel, GameObject mainGameObject)
	{
		Main.instance.UpdateDiamond += UpdateDiamond;

		this.mainGameObject = mainGameObject;
		this.specialSkillModel = specialSkillModel;
		nameLabel.text = specialSkillModel.name;
		costLabel.text = Main.instance.HumanReadableValueCount(specialSkillModel.price);

		SetupSkillImage();

		// Sets the button state now instead of waiting for the first diamond change.
		UpdateDiamond();

		specialSkill = Main.instance.GetSpecialSkill(specialSkillModel);
		specialSkill.UpdateDetail += UpdateDetail;
		detailLabel.text = specialSkill.GetDetail();

		// Setup Last Active Time
		StartLateActiveTime();
	}

	public void SetupSkillImage()
	{
		// Switches the sprite only when the atlas holds one named scriptName; otherwise the
		// prefab's sprite stays.
		if(skillSprite.atlas.GetSprite(specialSkillModel.scriptName) != null) 
			skillSprite.spriteName = specialSkillModel.scriptName;
	}

	private void StartLateActiveTime()
	{
		// lastDoActiveTime holds a ToBinary value written by Active. Example: an active time of 60
		// with 45 seconds elapsed hides the button and counts down the remaining 15.
		System.DateTime dateTime = System.DateTime.FromBinary(specialSkill.lastDoActiveTime);
		System.TimeSpan timeSpan = System.DateTime.Now - dateTime;
		if(timeSpan.TotalSeconds < specialSkill.GetActiveTime())
		{
			useButton.gameObject.SetActive(false);
			activeTimeGo.SetActive(true);
			float waitForActiveTime = (float)(specialSkill.GetActiveTime() - timeSpan.TotalSeconds);
			StartCoroutine(StartLateActiveCountdown(waitForActiveTime));
		}
	}

	public void Select()
	{
		// A second purchase is refused while the skill is active; the button is also hidden during
		// that time.
		if(specialSkill.isDoActive == false)
		{
			useButton.gameObject.SetActive(false);
			activeTimeGo.SetActive(true);

			Main.instance.UseDiamond(specialSkillModel.price);
			specialSkill.Active();
			StartCoroutine(StartActiveCountdown());
		}
	}

	private System.Collections.IEnumerator StartActiveCountdown()
	{
		float waitForActiveTime = specialSkill.GetActiveTime();
		while(waitForActiveTime > 0.0f)
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(waitForActiveTime);
			// Shows the minutes and seconds of the remaining time, e.g. 90 seconds shows 01:30.
			string timeString = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
			activeTimeLabel.text = timeString;

			// Ticks in 0.2-second steps, so the label refreshes five times a second.
			waitForActiveTime -= 0.2f;
			yield return new WaitForSeconds(0.2f);
		}

		useButton.gameObject.SetActive(true);
		activeTimeGo.SetActive(false);
		specialSkill.isDoActive = false;
	}

	private System.Collections.IEnumerator StartLateActiveCountdown(float activeTime)
	{
		while(activeTime > 0.0f)
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(activeTime);
			string timeString = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
			activeTimeLabel.text = timeString;

			activeTime -= 0.2f;
			yield return new WaitForSeconds(0.2f);
		}

		useButton.gameObject.SetActive(true);
		activeTimeGo.SetActive(false);
		specialSkill.isDoActive = false;
	}

	private void UpdateDiamond()
	{
		// Equal counts as affordable: a price of 50 with 50 diamonds enables the button.
		if(Main.instance.userData.diamond >= specialSkillModel.price)
			useButton.isEnabled  = true;
		else
			useButton.isEnabled  = false;
	}

	private void UpdateDetail()
	{
		detailLabel.text = specialSkill.GetDetail();
	}

	public void PrepareForDestroy()
	{
		Main.instance.UpdateDiamond -= UpdateDiamond;
		specialSkill.UpdateDetail -= UpdateDetail;
	}
}
