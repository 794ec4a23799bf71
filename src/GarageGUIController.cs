/*
 * Holds the garage UI objects and switches them on and off for GarageController: lock state,
 * selection state, price text and dialogs. PlayerMoney sends money display updates here. The
 * colored variant flashes the text for one second, then restores the color captured in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GarageGUIController : MonoBehaviour
{
	public GameObject selectBtn;
	public GameObject selectLbl;
	public GameObject priceLbl;
	public GameObject buyBtn;
	public GameObject lockIcon;
	public GameObject lockSeasonLbl;
	
	public GameObject dialogBuying;
	public GameObject dialogNoMoney;
	public GameObject dialogNoVideo;
	public GameObject dialogFreeCoins;
	
	public GameObject btnShop;
	public GameObject shop;
	
	public Text moneyTxt;
	private string prefacePrice = "price : ";
	private Color moneyColor;
	
		void Awake()
	{
		btnShop.SetActive(true);
		// The starting color is captured once, so ChangeColor can restore it after each flash.
		moneyColor = moneyTxt.color;
	}
	
	public void CarLocked(bool locked)
	{
		selectBtn.SetActive(!locked);
		selectLbl.SetActive(false);
		// When locked, the price, buy button and lock icon show and the select button hides.
		// selectLbl is hidden either way, and CarSelected sets it later.
		priceLbl.SetActive(locked);
		buyBtn.SetActive(locked);
		lockIcon.SetActive(locked);
	}
	
	public void SetPrice(int price)
	{
		priceLbl.GetComponent<Text>().text = prefacePrice + price;
	}

	public void CarSelected(bool selected)
	{
		selectBtn.SetActive(!selected);
		selectLbl.SetActive(selected);
	}
	
	public void ShowDialogNoVideo()
	{
		dialogNoVideo.SetActive(true);
	}
	
	public void ShowDialogFreeCoins()
	{
		dialogFreeCoins.SetActive(true);
	}
	
	public void ShowMoney(string message)
	{
		moneyTxt.text = message;
	}
	
	public void ShowMoney(string message, Color clr)
	{
		moneyTxt.text = message;
		// Each call starts its own coroutine. If two flashes start less than a second apart, the
		// first one's restore ends the second flash early.
		StartCoroutine("ChangeColor", clr);
	}
	
	IEnumerator ChangeColor(Color clr)
	{
		moneyTxt.color = clr;
		// WaitForSeconds runs on scaled time, so the restore comes later whenever Time.timeScale
		// is below 1.
		yield return new WaitForSeconds(1);
		moneyTxt.color = moneyColor;
	}

	public void DisabledAll()
	{
		selectBtn.SetActive(false);
		selectLbl.SetActive(false);
		priceLbl.SetActive(false);
		buyBtn.SetActive(false);
		lockIcon.SetActive(false);
	}
	
	public void ShowPartPrice(string price)
	{
	}
	
	public void ShowInstalled()
	{
	}
}
