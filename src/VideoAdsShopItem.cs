/*
 * Shop row for a video-ad reward. Pressing watch shows a video through AdsManager, and a finished
 * view activates the linked VideoAdsShopSkill and hides the button behind a recovery countdown.
 * Init fetches that skill from Main and resumes any countdown still running since its
 * lastDoActiveTime, measured against wall-clock time. Both countdowns end by showing the button
 * again and clearing isDoActive. Skipped and failed views only log; an unavailable ad adds a
 * popup.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class VideoAdsShopItem : MonoBehaviour {
    public UISprite videoSprite;
    public UILabel nameLabel;
    public UILabel detailLabel;
    public UIButton watchVideoButton;
    public UILabel watchVideoLabel;

    public GameObject countDownTimeGo;
    public UILabel countDownTimeLabel;

    public GameObject popupWidgetVideoAdsNa;

    VideoAdsShopModel videoAdsShopModel;
    VideoAdsShopSkill videoAdsShopSkill;

    public void Init(VideoAdsShopModel videoAdsShopModel) {
        this.videoAdsShopModel = videoAdsShopModel;

        nameLabel.text = videoAdsShopModel.name;
        detailLabel.text = videoAdsShopModel.detail;

        SetupVideoImage();

        videoAdsShopSkill = Main.instance.GetVideoAdsShopSkill(videoAdsShopModel);
        StartLateActiveTime();
    }

    public void SetupVideoImage() {
        if (videoSprite.atlas.GetSprite(videoAdsShopModel.adsName) != null) {
            videoSprite.spriteName = videoAdsShopModel.adsName;
        }
    }

    private void StartLateActiveTime() {
        // lastDoActiveTime holds a DateTime.ToBinary value; with a recovery time of 300s and 120s
        // elapsed, a 180s countdown resumes.
        DateTime lastTimeDoActive = DateTime.FromBinary(videoAdsShopSkill.lastDoActiveTime);
        TimeSpan diff = DateTime.Now.Subtract(lastTimeDoActive);

        if (diff.TotalSeconds < videoAdsShopSkill.GetRecoverTime()) {
            watchVideoButton.gameObject.SetActive(false);
            countDownTimeGo.SetActive(true);

            var leftTime = (float) (videoAdsShopSkill.GetRecoverTime() - diff.TotalSeconds);
            StartCoroutine(StartLateActiveCountdown(leftTime));
        }
    }

    public void Select() {
        GoogleAnalytics.Client.SendEventHit ("VideoAds", "Watch Video : " + videoAdsShopModel.name, "Watch Video : " + videoAdsShopModel.name, 1);
        AdsManager.ShowVideoAds(null, HandleFinished, HandleSkipped, HandleFailed, null, HandleVideoAdsNa);
    }

    void HandleFinished()
    {
        Debug.Log("Video Ads : Call HandleFinished() for " + videoAdsShopModel.name);
        // A finished view while isDoActive is already set changes nothing.
        if (!videoAdsShopSkill.isDoActive) {
            watchVideoButton.gameObject.SetActive(false);
            countDownTimeGo.SetActive(true);

            videoAdsShopSkill.Active();
            StartCoroutine(StartActiveCountdown());
        }
    }

    void HandleSkipped()
    {
        Debug.Log("Video Ads : Call HandleSkipped() for " + videoAdsShopModel.name);
    }

    void HandleFailed()
    {
        Debug.Log("Video Ads : Call HandleFailed() for " + videoAdsShopModel.name);
    }

    void HandleVideoAdsNa() {
        Debug.Log("Video Ads : Call HandleVideoAdsNa() for " + videoAdsShopModel.name);
        GameObject uiRoot = GameObject.Find("UI Root");

        GameObject popupWidgetGo = NGUITools.AddChild(uiRoot, popupWidgetVideoAdsNa);
        // The popup is added under "UI Root" and placed 180 units above centre.
        popupWidgetGo.transform.localPosition = new Vector3(0, 180f, 0);
        popupWidgetGo.SetActive(true);
        Debug.Log("=== Show popup for Video Ads is not available ===");
    }

    /// <summary>
    /// Counts the full recovery time in 0.2s steps and shows mm:ss from TimeSpan.Minutes and
    /// Seconds.
    /// </summary>
    IEnumerator StartActiveCountdown() 
    {
        float waitForActiveTime = videoAdsShopSkill.GetRecoverTime();

        while (waitForActiveTime > 0) 
        {
            var timeSpan = TimeSpan.FromSeconds(waitForActiveTime);
            var timeString = String.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
            countDownTimeLabel.text = timeString;

            waitForActiveTime -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }

        watchVideoButton.gameObject.SetActive(true);
        countDownTimeGo.SetActive(false);

        // Clearing the flag lets the next finished video activate the reward again.
        videoAdsShopSkill.isDoActive = false;
    }

    /// <summary>
    /// Same as StartActiveCountdown but starts from the remaining seconds computed in
    /// StartLateActiveTime.
    /// </summary>
    IEnumerator StartLateActiveCountdown(float recoverTime) 
    {
        while (recoverTime > 0) 
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(recoverTime);
            string timeString = String.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
            countDownTimeLabel.text = timeString;

            recoverTime -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }

        watchVideoButton.gameObject.SetActive(true);
        countDownTimeGo.SetActive(false);

        videoAdsShopSkill.isDoActive = false;
    }
}
