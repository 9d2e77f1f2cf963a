/*
 * Holds a video ads shop model plus the time and flag of its last activation. Active sets
 * isDoActive, stores DateTime.Now via ToBinary and calls OnActiveProcess; the active and recover
 * times default to one second and can be overridden.
 */
using UnityEngine;

public class VideoAdsShopSkill : MonoBehaviour
{
	[HideInInspector]
	public VideoAdsShopModel videoAdsShopModel;

	public long lastDoActiveTime;
	public bool isDoActive;

	public delegate void VideoAdsShopSkillEvent();
	public event VideoAdsShopSkillEvent DoActive;

	public void Init(VideoAdsShopModel videoAdsShopModel) 
	{
		this.videoAdsShopModel = videoAdsShopModel;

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
