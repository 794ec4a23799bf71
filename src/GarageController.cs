/*
 * Runs the garage scene, where the cars are the children of carsContainer and only one is active
 * at a time. Next and previous wrap the shown index, and each change calls ShowCar. ShowCar
 * re-checks the lock saved under CarNOpen in PlayerPrefs and updates the GUI through
 * GarageGUIController. Buying takes two steps: OnBtnBuy only opens a confirm or no-money dialog,
 * and PlayerBuyCar spends the money, saves the unlock and redraws. The chosen car is saved as
 * CurCar, which GameController reads to spawn the race car.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System;

public class GarageController : MonoBehaviour
{
	public Transform carsContainer;
	/// <summary>
	/// Start rebuilds this array from the children of carsContainer, so any values set in the
	/// inspector are replaced.
	/// </summary>
	public GameObject[] cars;
	
	public string nextSceneName;
	public string prevSceneName;
	
	/// <summary>
	/// Index of the car being viewed. It can differ from selCarIndex until OnBtnSelect is pressed.
	/// </summary>
	private int curCarIndex;
	// store selected car for display it at the game again
	private int selCarIndex;
	
	private GarageGUIController guiController;
	private PlayerMoney money;
	
	private string menuSceneName = "menu";
	
	public int freeCoinsReward = 1000;
	
	void Awake()
	{
		guiController = GetComponent<GarageGUIController>();
		// PlayerMoney and GarageGUIController must be on the same GameObject as this controller.
		money = GetComponent<PlayerMoney>();
	}
	
	void Start()
	{
		cars = new GameObject[carsContainer.childCount];
		for (int i = 0; i < carsContainer.childCount; i++)
		{
			cars[i] = carsContainer.GetChild(i).gameObject;
		}
		
		// A saved index past the last child car, for example 5 with only 4 cars, falls back to 0,
		// and that fallback is saved.
		selCarIndex = PlayerPrefs.GetInt("CurCar", 0);
		if (selCarIndex >= cars.Length)
		{
			selCarIndex = 0;
			PlayerPrefs.SetInt("CurCar", 0);
		}
		curCarIndex = selCarIndex;

		ShowCar(curCarIndex);
	}
	
	void OnEnable()
	{
		if (AdsManager.Instance)
		{
			AdsManager.Instance.onCompleteRewardVideo.AddListener(FreeCoinsReward);
		}
	}
	
	void OnDisable()
	{
		if (AdsManager.Instance)
		{
			AdsManager.Instance.onCompleteRewardVideo.RemoveListener(FreeCoinsReward);
		}
	}
	
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// In Unity the Android back button also reports as Escape. Either one returns to the
			// menu scene by name.
			Application.LoadLevel(menuSceneName);
		}
	}
	
	public void OnBtnExit()
	{
		Application.LoadLevel(menuSceneName);
	}

	public void OnBtnNext()
	{
		curCarIndex ++;
		// Wraps around: with 4 cars, stepping on from index 3 gives 4, which resets to 0.
		// OnBtnPrev wraps -1 to 3 the same way.
		if (curCarIndex == cars.Length)
		{
			curCarIndex = 0;
		}
		ShowCar(curCarIndex);
	}

	public void OnBtnPrev()
	{
		curCarIndex --;
		if (curCarIndex == -1)
		{
			curCarIndex = cars.Length - 1;
		}
		ShowCar(curCarIndex);
	}

	public void OnBtnBuy()
	{
		// Only compares the price with the balance and opens a dialog. The money is spent in
		// PlayerBuyCar.
		int carPrice = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		int playerMoney = money.GetMoney();
		if (playerMoney >= carPrice)
		{
			guiController.dialogBuying.SetActive(true);
		}
		else
		{
			guiController.dialogNoMoney.SetActive(true);
		}
	}
	
	public void OnBtnBuyPart()
	{
	}
	
	public void FreeCoinsReward()
	{
		// Hooked to the rewarded-video completion event in OnEnable, so each completed video
		// grants freeCoinsReward, 1000 by default.
		money.AddMoney(freeCoinsReward);
	}
	
	public void OnBtnFreeCoins()
	{
		guiController.ShowDialogFreeCoins();
	}
	
	public void OnBtnShowRewardedVideo()
	{
		if (AdsManager.Instance && !AdsManager.Instance.ShowAdsReward())
		{
			guiController.ShowDialogNoVideo();
		}
	}
	
	public void OnBtnSelect()
	{
		selCarIndex = curCarIndex;
		PlayerPrefs.SetInt("CurCar", selCarIndex);
		ShowCar(curCarIndex);
	}
	
	private void ShowCar(int index)
	{
		// Deactivates every car and then activates one, so exactly one car is visible. The index
		// must be within cars.
		foreach (GameObject car in cars)
		{
			car.SetActive(false);
		}
		cars[index].SetActive(true);
		
		CheckCarLock();
	}
	
	private void CheckCarLock()
	{
		CarLocked carLocked = cars[curCarIndex].GetComponent<CarLocked>();
		
		// The flag can only go from locked to unlocked. A locked car is checked again against its
		// saved CarNOpen key, but an unlocked car is never locked again here.
		if (carLocked.carLocked)
		{
			carLocked.carLocked = IsCarLocked();
		}
		
		if (carLocked.carLocked)
		{
			guiController.CarLocked(true);

			//if pressed buy season button allow all cars
			int openSeason = PlayerPrefs.GetInt("OpenSeason", 0);
			// A car can be bought up to one season ahead of the saved OpenSeason. With OpenSeason
			// 0, a season 1 car shows the buy button, while a season 2 car shows the season label
			// instead.
			if (carLocked.availableAtSeason <= openSeason + 1) {
				guiController.lockSeasonLbl.SetActive(false);
				guiController.buyBtn.SetActive(true);
			} else {
				guiController.lockSeasonLbl.SetActive(true);
				guiController.lockSeasonLbl.GetComponent<Text>().text = "Season   " + carLocked.availableAtSeason; 
				guiController.buyBtn.SetActive(false);
			}
			guiController.SetPrice(carLocked.carPrice);
		}
		else
		{
			guiController.CarLocked(false);
			CheckCarSelect();
		}
	}
	
	private bool IsCarLocked()
	{
		// The key is built from the viewed index, for example Car2Open, and a missing key or 0
		// means locked. Purchaser writes the same keys, Car1Open to Car7Open.
		int carOpen  = PlayerPrefs.GetInt("Car" + this.curCarIndex + "Open", 0);
		if (carOpen == 0)
		{
			return true;
		}
		return false;
	}
	
	private void CheckCarSelect()
	{
		guiController.DisabledAll();
		// DisabledAll runs first, so widgets left over from a previously shown locked car are
		// hidden before the select button or label appears.
		if (curCarIndex == selCarIndex)
		{
			guiController.CarSelected(true);
		}
		else
		{
			guiController.CarSelected(false);
		}
	}
	
	public void PlayerBuyCar()
	{
		int carPrice = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		// Adds the negated price. The balance is checked only in OnBtnBuy.
		money.AddMoney(-carPrice);
		PlayerPrefs.SetInt("Car" + this.curCarIndex + "Open", 1);
		// The unlock is also written to the CarLocked component, so the re-check in ShowCar sees
		// it at once.
		cars[curCarIndex].GetComponent<CarLocked>().carLocked = false;
		ShowCar(curCarIndex);
	}
	
	public void PlayerBuyPart()
	{
	}
	
	public Transform GetCarTransform()
	{
		return cars[curCarIndex].transform;
	}
	
	public void OnBtnNextScene()
	{
		SceneManager.LoadScene(nextSceneName, LoadSceneMode.Single);
	}

	public void OnBtnPrevScene()
	{
		SceneManager.LoadScene(prevSceneName, LoadSceneMode.Single);
	}
	
	public int CurCarIndex
	{
		get
		{
			return curCarIndex;
		}
	}
}
