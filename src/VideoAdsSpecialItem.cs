/*
 * A row that grants a video ads special skill after a watched video. Init fills the labels from
 * the model, gets the matching VideoAdsSpecialSkill from Main and resumes a recovery countdown if
 * the last activation is recent. Select logs an analytics event and asks AdsManager to play a
 * video. Only the finished callback activates the skill; the not-available callback opens a popup.
 * Both countdowns use GetRecoverTime, hide the watch button while they run, then restore it and
 * clear isDoActive.
 */
using System.Collections;
using UnityEngine;

public class VideoAdsSpecialItem : MonoBehaviour
{
	public UISprite videoSprite;
	public UILabel nameLabel;
	public UILabel detailLabel;
	public UIButton watchVideoButton;
	public GameObject countDownTimeGo;
	
	public UILabel watchVideoLabel;
	public UILabel countDownTimeLabel;

	public GameObject popupWidgetVideoAdsNa;

	private VideoAdsSpecialModel videoAdsSpecialModel;
	private VideoAdsSpecialSkill videoAdsSpecialSkill;

	public void Init(VideoAdsSpecialModel videoAdsSpecialModel)
	{
		this.videoAdsSpecialModel = videoAdsSpecialModel;
		nameLabel.text = videoAdsSpecialModel.name;
		detailLabel.text = videoAdsSpecialModel.detail;

		SetupVideoImage();

		videoAdsSpecialSkill = Main.instance.GetVideoAdsSpecialSkill(videoAdsSpecialModel);

		// Setup Last Active Time
		StartLateActiveTime();
	}

	public void SetupVideoImage()
	{
		if(videoSprite.atlas.GetSprite(videoAdsSpecialModel.adsName) != null) 
			videoSprite.spriteName = videoAdsSpecialModel.adsName;
	}

	private void StartLateActiveTime()
	{
		System.DateTime dateTime = System.DateTime.FromBinary(videoAdsSpecialSkill.lastDoActiveTime);
		System.TimeSpan timeSpan = System.DateTime.Now - dateTime;
		// Example: a recover time of 300 with 120 seconds elapsed leaves 180, shown as 03:00.
		if(timeSpan.TotalSeconds < videoAdsSpecialSkill.GetRecoverTime())
		{
			watchVideoButton.gameObject.SetActive(false);
			countDownTimeGo.SetActive(true);
			float waitForActiveTime = (float)(videoAdsSpecialSkill.GetRecoverTime() - timeSpan.TotalSeconds);
			StartCoroutine(StartLateActiveCountdown(waitForActiveTime));
		}
	}

	public void Select()
	{
		// Sends an event with category VideoAds, the model name as action and label, and value 1.
		GoogleAnalytics.Client.SendEventHit (
			"VideoAds", 
			"Watch Video : "+videoAdsSpecialModel.name,
			"Watch Video : "+videoAdsSpecialModel.name,
			1  //Value
			);

		// Passes the finished, skipped, failed and not-available handlers; two other slots are
		// given null.
		AdsManager.ShowVideoAds(null, HandleFinished, HandleSkipped, HandleFailed, null, HandleVideoAdsNa);
	}

	private void HandleFinished()
	{
		Debug.Log ("Video Ads : Call HandleFinished() for " + videoAdsSpecialModel.name);

		// A second finish during recovery does nothing, so the timestamp and countdown are not
		// restarted.
		if(videoAdsSpecialSkill.isDoActive == false)
		{
			watchVideoButton.gameObject.SetActive(false);
			countDownTimeGo.SetActive(true);
			videoAdsSpecialSkill.Active();
			StartCoroutine(StartActiveCountdown());
		}
	}

	/// <summary>
	/// Skipped and failed videos only log; the skill is not activated.
	/// </summary>
	private void HandleSkipped()
	{
		Debug.Log ("Video Ads : Call HandleSkipped() for " + videoAdsSpecialModel.name);
	}

	private void HandleFailed()
	{
		Debug.Log ("Video Ads : Call HandleFailed() for " + videoAdsSpecialModel.name);
	}

	private void HandleVideoAdsNa()
	{
		Debug.Log ("Video Ads : Call HandleVideoAdsNa() for " + videoAdsSpecialModel.name);
		// The popup is parented under the object named UI Root and placed 180 units above its
		// origin.
		var rootGo = GameObject.Find("UI Root");
		var popupGo = NGUITools.AddChild(rootGo, popupWidgetVideoAdsNa);
		popupGo.transform.localPosition = new Vector3(0,180,0);
		popupGo.SetActive(true);
		Debug.Log ("=== Show popup for Video Ads is not available ===");
	}

	private System.Collections.IEnumerator StartActiveCountdown()
	{
		float waitForActiveTime = videoAdsSpecialSkill.GetRecoverTime();
		while(waitForActiveTime > 0.0f)
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(waitForActiveTime);
			string timeString = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
			countDownTimeLabel.text = timeString;
			// Counts down in 0.2-second steps while the label shows the minutes and seconds that
			// remain.
			waitForActiveTime -= 0.2f;
			yield return new WaitForSeconds(0.2f);
		}

		watchVideoButton.gameObject.SetActive(true);
		countDownTimeGo.SetActive(false);
		videoAdsSpecialSkill.isDoActive = false;
	}

	private System.Collections.IEnumerator StartLateActiveCountdown(float recoverTime)
	{
		while(recoverTime > 0.0f)
		{
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(recoverTime);
			string timeString = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
			countDownTimeLabel.text = timeString;
			recoverTime -= 0.2f;
			yield return new WaitForSeconds(0.2f);
		}

		watchVideoButton.gameObject.SetActive(true);
		countDownTimeGo.SetActive(false);
		videoAdsSpecialSkill.isDoActive = false;
	}
}
