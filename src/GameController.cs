/*
 * Runs one race. On wake it spawns the track and car prefabs picked by the saved CurTrack and
 * CurCar indices, and places the car at the object tagged StartPoint. Pause flips the time scale
 * and the audio together. Finish records the finished track, unlocks seasons, pays out half the
 * drift score and shows the finish panel. A completed reward video then adds half that payout
 * again and returns to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class GameController : MonoBehaviour
{
	public string[] trackPrefabName;
	public UnityEngine.Object[] carPrefabs;
	
	public GameObject btnPause;
	public GameObject pnlPause;
	public GameObject pnlFinish;

	public Text earnedMoneyText;
	
	[Space]
	public GameObject noVideoDialog;
	
	private Transform startPoint;
	private bool isPause;
	private PlayerMoney money;
	/// <summary>
	/// -1 means the race has not finished yet. ShowRewardVideo checks for earnedMoney &gt;= 0, so a
	/// reward video cannot be requested before Finish has set a real payout.
	/// </summary>
	private int earnedMoney = -1;
	
	void Awake()
	{
		money = FindObjectOfType<PlayerMoney>();
		int curTrack = PlayerPrefs.GetInt("CurTrack",0);
		// The saved track index selects a name in trackPrefabName, and that name is loaded from
		// Resources under Tracks/, so the saved index must be within the array bounds.
		GameObject track = (GameObject)Instantiate(Resources.Load("Tracks/" + trackPrefabName[curTrack]), Vector3.zero, Quaternion.identity);
		track.SetActive(true);
		
		// This lookup runs only after the track has been spawned and activated. The car takes the
		// position and rotation of the first object tagged StartPoint.
		Transform startPoint = GameObject.FindGameObjectWithTag("StartPoint").transform;
		int curCar = PlayerPrefs.GetInt("CurCar",0);
		GameObject car = (GameObject)Instantiate(carPrefabs[curCar], startPoint.position, startPoint.rotation);
		car.SetActive(true);
		
		noVideoDialog.SetActive(false);
	}
	
	void OnEnable()
	{
		if (AdsManager.Instance)
		{
			// Paired with RemoveListener in OnDisable, so the rewarded-video event stops calling
			// this controller once it is disabled.
			AdsManager.Instance.onCompleteRewardVideo.AddListener(AddRewardedMoney);
		}
	}
	
	void OnDisable()
	{
		if (AdsManager.Instance)
		{
			AdsManager.Instance.onCompleteRewardVideo.RemoveListener(AddRewardedMoney);
		}
	}
	
	private void AddRewardedMoney()
	{
		// Example: a drift score of 10000 gives earnedMoney 5000 in Finish, so the video adds 2500
		// more. Integer division drops an odd remainder.
		money.AddMoney(earnedMoney/2);
		OnBtnMainMenu();
	}
	
	public void OnBtnPause()
	{
		SetPause();
	}

	public void OnBtnContinue()
	{
		SetPause();
	}

	public void OnBtnRestart()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
		// Time scale and audio pause are global, so they are reset first; otherwise the reloaded
		// scene would start frozen and silent.
		UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	public void OnBtnMainMenu()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene(Constants.MENU_SCENE);
	}

	public void ShowRewardVideo()
	{
		// Acts only after a finished race and when an ads manager exists. If ShowAdsReward returns
		// false, the no-video dialog appears instead.
		if (earnedMoney >= 0 && AdsManager.Instance && !AdsManager.Instance.ShowAdsReward())
		{
			noVideoDialog.SetActive(true);
		}
	}

	public void SetPause()
	{
		// Pause and continue both call this. Each call flips the state, so the panel, the pause
		// button, the audio and the time scale always switch together.
		isPause = !isPause;
		AudioListener.pause = isPause;
		pnlPause.SetActive(isPause);
		btnPause.SetActive(!isPause);
		Time.timeScale = isPause ? Constants.FREEZE_TIME : 1;
	}

	public void Finish()
	{
		int curTrack = PlayerPrefs.GetInt("CurTrack",0);
		PlayerPrefs.SetInt("FinTrack" + curTrack, 1);

		//show open season
		int finishedTracks = 0;
		// Tracks 0 to 2 form the first group. Finishing all three raises OpenSeason to 1, unless
		// it is already 1 or higher, such as 2 after a purchase.
		if (0 <= curTrack && curTrack < 3)
		{
			for (int i = 0; i < 3; i++)
			{
				int trackFinish = PlayerPrefs.GetInt("FinTrack" + i, 0);
				if (trackFinish == 1)
				{
					finishedTracks++;
				}
			}
			if (finishedTracks == 3 && PlayerPrefs.GetInt("OpenSeason", 0) < 1)
			{
				PlayerPrefs.SetInt("OpenSeason", 1);
			}
		}
		else if (3 <= curTrack && curTrack < 6)
		{
			// Tracks 3 to 5 form the second group, and finishing all three sets OpenSeason to 2. A
			// track index outside 0 to 5 unlocks nothing.
			for (int i = 3; i < 6; i++)
			{
				int trackFinish = PlayerPrefs.GetInt("FinTrack" + i, 0);
				if (trackFinish == 1)
				{
					finishedTracks++;
				}
			}
			if (finishedTracks == 3)
			{
				PlayerPrefs.SetInt("OpenSeason", 2);
			}
		}

		pnlFinish.SetActive(true);
		AudioListener.pause = true;
		Time.timeScale = Constants.FREEZE_TIME;
		
		DriftManager dm = FindObjectOfType<DriftManager>();
		dm.ApplyDriftScore();
		// Half the drift score, truncated: 1235 points gives 617. The format string groups digits
		// and always prints at least one, so a payout of 0 shows as "0".
		earnedMoney = (int)(dm.trackDriftScore * 0.5f);
		earnedMoneyText.text = earnedMoney.ToString("###,###,###,##0");
		
		money.AddMoney(earnedMoney);
		if (AdsManager.Instance)
		{
			AdsManager.Instance.ShowAds(Location.MissionEnd);
		}
	}
}
