/*
 * A diamond shop screen. OnInitProcess adds one VideoAdsSpecialItem per video ads model and then
 * one SpecialItem per special skill model to the same grid, so the video items come first. It then
 * shows the diamond count and follows diamond changes. OnExitComplete unsubscribes and destroys
 * both item lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialWidget : AbstractWidget 
{
	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject specialSkillItemPrefab;
	public GameObject videoItemPrefab;
	public UILabel diamondLabel;
	
	private List<GameObject> listSkillGo = new List<GameObject>();

	private List<GameObject> listVideoAdsSkillGo = new List<GameObject>();

	public override void OnInitProcess()
	{
		CreateVideoAdsSpecialItem();
		CreateSpecialSkillItem();

		grid.repositionNow = true;

		// Fills the label now; the subscription only covers later changes.
		UpdateDiamond();
		Main.instance.UpdateDiamond += UpdateDiamond;
	}

	private void CreateVideoAdsSpecialItem()
	{
		foreach(VideoAdsSpecialModel videoAdsSpecialModel in Main.instance.listVideoAdsSpecialModel)
		{
			GameObject videoAdsSkillGo = NGUITools.AddChild(grid.gameObject, videoItemPrefab);
			VideoAdsSpecialItem videoAdsSkillItem = videoAdsSkillGo.GetComponent<VideoAdsSpecialItem>();
			videoAdsSkillItem.Init(videoAdsSpecialModel);
			listVideoAdsSkillGo.Add(videoAdsSkillGo);
		}
	}

	private void CreateSpecialSkillItem()
	{
		foreach(SpecialSkillModel specialSkillModel in Main.instance.listSpecialSkillModel)
		{
			GameObject skillGo = NGUITools.AddChild(grid.gameObject, specialSkillItemPrefab);
			SpecialItem skillItem = skillGo.GetComponent<SpecialItem>();
			skillItem.Init(specialSkillModel, gameObject);
			listSkillGo.Add(skillGo);
		}
	}

	private void UpdateDiamond()
	{
		diamondLabel.text = Main.instance.HumanReadableValueCount(Main.instance.userData.diamond);
	}

	private void RemoveAllSkillGo()
	{
		foreach(GameObject skillGo in listSkillGo)
		{
			// Removes each row's subscriptions to Main and its SpecialSkill before the object is
			// destroyed.
			skillGo.GetComponent<SpecialItem>().PrepareForDestroy();
			NGUITools.Destroy(skillGo);
		}	
		listSkillGo.RemoveAll( x=> x == null);
	}

	private void RemoveAllVideoAdsSkillGo()
	{
		foreach(GameObject skillGo in listVideoAdsSkillGo)
		{
			// Video rows get no PrepareForDestroy because VideoAdsSpecialItem subscribes to no
			// events.
			NGUITools.Destroy(skillGo);
		}	
		listVideoAdsSkillGo.RemoveAll( x=> x == null);
	}

	public override void OnExitComplete()
	{
		// Unsubscribing stops diamond changes from updating this widget's label.
		Main.instance.UpdateDiamond -= UpdateDiamond;
		RemoveAllSkillGo();
		RemoveAllVideoAdsSkillGo();
	}
}
