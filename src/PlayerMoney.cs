/*
 * Keeps the player's money in PlayerPrefs together with a checksum string from Utilities.Md5Sum.
 * When a GarageGUIController is on the same object, it also updates the garage money text.
 */
using UnityEngine;
using System;

public class PlayerMoney : MonoBehaviour
{
	public string preface;
	private int money;
	
	GarageGUIController garageGuiCtrl;
	
	private string clickSound = "coin_bay";
	
	void Awake()
	{
		garageGuiCtrl = GetComponent<GarageGUIController>();
	}
	
	void Start()
	{
		LoadMoney();
	}
	
	private void LoadMoney()
	{
		string md5 = null;
		string md5Load = null;
		string fieldMoneyVerify = Utilities.moneyVerifyField;
		if (PlayerPrefs.HasKey("money"))
		{
			money = PlayerPrefs.GetInt("money");
			md5Load = Utilities.Md5Sum(money + string.Empty);
		}
		if (PlayerPrefs.HasKey(fieldMoneyVerify))
		{
			md5 = PlayerPrefs.GetString(fieldMoneyVerify);
		}

		// player edited data!
		if (md5Load != null && !md5Load.Equals(md5))	
		{
			money = 0;
			SaveMoney();
		}
		else if (garageGuiCtrl)
		{
			garageGuiCtrl.ShowMoney(preface + money);
		}
	}
	
	public int GetMoney()
	{
		return money;
	}
	
	public void AddMoney(int _money) 
	{
		// A negative amount subtracts; PlayerBuyCar passes the negated price. Every change is
		// saved with a fresh checksum.
		money += _money;
		SaveMoney();
		if (garageGuiCtrl)
		{
			garageGuiCtrl.ShowMoney(preface + money, new Color(1f, 0f, 0, 0.5f) );
		}
	}
	
	private void SaveMoney()
	{
		PlayerPrefs.SetInt("money", money);
		PlayerPrefs.SetString(Utilities.moneyVerifyField, Utilities.Md5Sum(money + string.Empty));
	}
}
