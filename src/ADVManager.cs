/*
 * Sends analytics events through Reporter. Init configures the reporter, turns debug output off
 * and sends the active event. Each other method reports one named show or click event under the
 * Box.io category.
 */
using BoxIO;
using UnityEngine;

public class ADVManager : XSingleton<ADVManager>
{
	/// <summary>
	/// Every event below is filed under this category, with four empty extra fields.
	/// </summary>
	public const string Category = "Box.io";

	public void Init()
	{
		Reporter.Init("http://stats.example","YOUR_APP_KEY", "YOUR_APP_ID", "gp", "YOUR_CHANNEL_ID", "YOUR_PRODUCT_ID", "YOUR_ACCESS_KEY","YOUR_SECRET_KEY","");
		Reporter.SetDebug(false);
		Reporter.SendRealActiveEvent();
	}

	public void Home_Show()
	{
		Reporter.SendEvent(Category, "Home_Show",  "","","","");
	}

	public void Play_Show()
	{
		Reporter.SendEvent(Category, "Play_Show",  "","","","");
	}
    
	public void Resurrect_Pop_Show()
	{
		Reporter.SendEvent(Category, "Resurrect_Pop_Show",  "","","","");
	}
    
	public void Fail_Show()
	{
		Reporter.SendEvent(Category, "Fail_Show",  "","","","");
	}
	/*自定义埋点事件*/
	public void Start_Click()
	{
		// Click events use the same call shape as the show events above and differ only in the
		// event name.
		Reporter.SendEvent(Category, "Start_Click",  "","","","");
	}
	public void Name_Click()
	{
		Reporter.SendEvent(Category, "Name_Click",  "","","","");
	}
	public void Name_Success_Click()
	{
		Reporter.SendEvent(Category, "Name_Success_Click",  "","","","");
	}
	public void Setting_Click()
	{
		Reporter.SendEvent(Category, "Setting_Click",  "","","","");
	}
	public void No_ADS_Click()
	{
		Reporter.SendEvent(Category, "No_ADS_Click",  "","","","");
	}
	public void Skin_Click()
	{
		Reporter.SendEvent(Category, "Skin_Click",  "","","","");
	}
	public void Skin_Select_Click()
	{
		Reporter.SendEvent(Category, "Skin_Select_Click",  "","","","");
	}
    public void Resurrect_Pop_Click()
    {
        Reporter.SendEvent(Category, "Resurrect_Pop_Click", "", "", "", "");
    }
}
