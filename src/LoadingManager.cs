using UnityEngine;
using System.Collections;

using ChartboostSDK;

public class LoadingManager : MonoBehaviour
{
	public UILabel LoadingText;

	private float timer = 0.0f;

	public float InterstitialTimeout = 5.0f;

	// Use this for initialization
	void Start()
	{
		//===== Init Chartboost Video Ads
		Chartboost.cacheInterstitial(CBLocation.Default);
		Debug.Log("=========== Init & Cache Chartboost Ads ===========");

		//===== Check if Cross-Promote Ads is available
		StartCoroutine(ShowCrossPromoteAds());
	}

	// Check if Cross-Promote Ads is available
	IEnumerator ShowCrossPromoteAds()
	{
		float loadingTime = 0f;
		float loadingTimeStep = 0;
		// Step per 0.2s tick so the label reaches 100% at the timeout: 5s gives 4 per tick over 25
		// ticks.
		loadingTimeStep = 20f / InterstitialTimeout;
		while(!Chartboost.hasInterstitial(CBLocation.Default)){
			loadingTime += loadingTimeStep;
			Debug.Log("= waiting for ads to be ready");

			LoadingText.text = "Loading ... " + loadingTime + "%";
			//===== Delay
			yield return new WaitForSeconds(0.2f);
		}

		//===== Show Chartboost Video Ads
		Chartboost.showInterstitial(CBLocation.Default);
		Debug.Log("=========== Show Chartboost Ads ===========");

		yield return null;
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime;

		// Moves to scene 1 after the timeout, whether or not the ad appeared.
		if (timer > InterstitialTimeout) {
			Application.LoadLevel(1);
		}
	}
}
