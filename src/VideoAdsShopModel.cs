/*
 * Serializable record of a shop video-ad entry's name, ad name and detail text.
 */
using UnityEngine;
using System;

[Serializable]
public class VideoAdsShopModel
{
	public string name;
	public string adsName;
	public string detail;

    public VideoAdsShopModel()
	{
	}
}
