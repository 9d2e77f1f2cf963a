/*
 * Serializable record of a special-tab video-ad entry's name, ad name and detail text.
 */
using UnityEngine;
using System;

[Serializable]
public class VideoAdsSpecialModel
{
	public string name;
	public string adsName;
	public string detail;

    public VideoAdsSpecialModel()
	{
	}
}
