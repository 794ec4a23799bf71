// Stand-in for the ad network: interstitials, rewarded videos and more games are printed, not shown.
using UnityEngine;
using UnityEngine.Events;

public enum Location
{
	MissionEnd
}

public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;
	public UnityEvent onCompleteRewardVideo = new UnityEvent();
	// whether a rewarded video is ready; only a test sets it false
	public bool rewardVideoReady = true;

	void Awake()
	{
		Instance = this;
	}

	public void ShowAds(Location location)
	{
		if (PlayerPrefs.GetInt("AdsOff", 0) == 0)
		{
			Debug.Log("Ad: interstitial at " + location);
		}
	}

	public void TurnAdsOff()
	{
		PlayerPrefs.SetInt("AdsOff", 1);
	}

	public bool ShowAdsReward()
	{
		if (!rewardVideoReady)
		{
			return false;
		}
		Debug.Log("Ad: rewarded video");
		onCompleteRewardVideo.Invoke();
		return true;
	}

	public void ShowMoreGames()
	{
		Debug.Log("Ad: more games");
	}
}
