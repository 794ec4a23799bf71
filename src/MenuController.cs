/*
 * Handles the main menu buttons. Play opens the garage scene, the link buttons open external pages
 * with Application.OpenURL, and More asks the ads manager, if there is one, for its more-games
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MenuController : MonoBehaviour
{
	public string rateLink = "https://play.google.com/store/apps/details?id=com.examplestudio.drift";
	
	public void OnBtnPlay()
	{
		SceneManager.LoadScene(Constants.GARAGE_SCENE);
	}

	public void OnBtnVk()
	{
		Application.OpenURL(Constants.VK_LINK);
	}

	public void OnBtnFb()
	{
		Application.OpenURL(Constants.FB_LINK);
	}
	
	public void OnBtnRate()
	{
		Application.OpenURL(rateLink);
	}
	
	public void OnBtnMore()
	{
		if (AdsManager.Instance)
		{
			AdsManager.Instance.ShowMoreGames();
		}
	}
}
