/*
 * Holds a video ads special model plus the time and flag of its last activation. Active sets
 * isDoActive, records DateTime.Now via ToBinary for the countdown in VideoAdsSpecialItem and runs
 * OnActiveProcess; the recover and active times default to one second.
 */
using UnityEngine;

public class VideoAdsSpecialSkill : MonoBehaviour
{
	[HideInInspector]
	public VideoAdsSpecialModel videoAdsSpecialModel;

	public long lastDoActiveTime;
	public bool isDoActive;

	public delegate void VideoAdsSpecialSkillEvent();
	public event VideoAdsSpecialSkillEvent DoActive;
	
	public void Init(VideoAdsSpecialModel videoAdsSpecialModel) 
	{
		this.videoAdsSpecialModel = videoAdsSpecialModel;

		OnInitProcess();
	}

	protected virtual void OnInitProcess(){
	}

	public void Active()
	{
		isDoActive = true;
		lastDoActiveTime = System.DateTime.Now.ToBinary();

		OnActiveProcess();
	}

	protected virtual void OnActiveProcess(){
	}


	public virtual float GetActiveTime()
	{
		return 1.0f;
	}

	public virtual float GetRecoverTime()
	{
		return 1.0f;
	}
}
