/// <summary>
/// Shared fixed values: two scene names, the paused time scale and two web links.
/// </summary>
public class Constants
{
	public const string MENU_SCENE = "menu";
	public const string GARAGE_SCENE = "garage";
	public const float FREEZE_TIME = 0f;
	public const string VK_LINK = "https://vk.com/examplestudio.drift";
	public const string FB_LINK = "https://www.facebook.com/examplestudio.drift";
}
