/*
 * Main menu screen: on start it shows the saved best score, skin and shake setting. It lets the
 * player preview skins, keep or discard the choice, open settings and start the game scene.
 * Choices persist in `PlayerPrefs` under `playerId` and `IsOpenShake`, and the ad and unlock
 * managers are told about clicks.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIControl : MonoBehaviour
{
	public Text heighestScore;
    public Image scoreSliderBG;
    public Image scoreSlider;
	public InputField input;

	public Toggle shakeToggle;
	
	public GameObject startbtn;
    public GameObject roleSet;
    public GameObject selectRoleButton;
    public GameObject selectRoleBottom;
    public GameObject setRoot;
    /// <summary>
    /// Whether the settings panel is showing; flipped on each settings click.
    /// </summary>
    private bool isShowSetRoot;
    /// <summary>
    /// Skin currently shown; only `SaveSelectRole` writes it to `PlayerPrefs`.
    /// </summary>
    int roleId;

    public GameObject noAdsButton;

    public void GotoPlay()
    {
        XSingleton<UnlockManager>.Instance.EnterGameClear();
        // Prefs are written to disk before the scene changes, so menu choices are stored when the
        // game starts.
        PlayerPrefs.Save();
        SceneManager.LoadScene("GameLogic");
        XSingleton<ADVManager>.Instance.Start_Click();
    }
	// Use this for initialization
	void Awake()
    {
        XSingleton<ADVManager>.Instance.Init();
        XSingleton<UnlockManager>.Instance.SeizeASeat();
    }
	void Start ()
	{
		Shader.SetGlobalFloat("_Lightness", 1f);

		float highestScore = PlayerPrefs.GetFloat("highestScore", 0);
        roleId = PlayerPrefs.GetInt("playerId", 0);
        // A saved id past the number of skin children falls back to skin 0.
        if (roleId >= roleSet.transform.childCount)
        {
            roleId = 0;
        }
        roleSet.transform.GetChild(roleId).gameObject.SetActive(true);
		// The best score is stored as a fraction: 0.4 shows "Best Score 40.00%" and fills the bar
		// to 0.4.
		heighestScore.text = String.Format("Best Score {0:F}%", highestScore * 100);
		scoreSlider.fillAmount = highestScore;
        // A stored 0 shows the toggle off; `OnShakeSettingToogle` writes 1 or 0 back.
        if (PlayerPrefs.GetInt("IsOpenShake", 0) == 0)
        {
            shakeToggle.isOn = false;
        }
        else
        {
            shakeToggle.isOn = true;
        }


		bool isRemoveAds = BoxIO.Utils.IsRemovedAds ();
		// The no-ads button shows only while ads have not been removed.
		noAdsButton.gameObject.SetActive (!isRemoveAds);

        XSingleton<ADVManager>.Instance.Home_Show();
    }
    void OnEnable()
    {
		// A bottom banner is requested only when slot 01's ad has not loaded and ads are not
		// removed.
		if (!AAManager.instance._is_ad_01_load_success && !BoxIO.Utils.IsRemovedAds()) {
			DCGBannerAds.ShowAd ("ADV", AAManager.SlotId_01, BannerAd.POSTION_BOTTOM);
		}
	}

    public void OpenSelectRole()
    {
        // Enters skin selection: hides the score, name input and start button, and lowers the
        // preview.
        selectRoleBottom.SetActive(true);
        selectRoleButton.SetActive(false);
        heighestScore.gameObject.SetActive(false);
        scoreSlider.gameObject.SetActive(false);
        scoreSliderBG.gameObject.SetActive(false);
        input.gameObject.SetActive(false);
        startbtn.SetActive(false);
        roleSet.transform.localPosition = Vector3.down * 2.2f;

        XSingleton<ADVManager>.Instance.Skin_Click();
    }

    public void SaveSelectRole()
    {
        // Leaves skin selection and stores the previewed skin; `CloseSelectRole` instead goes back
        // to the stored one.
        selectRoleBottom.SetActive(false);
        selectRoleButton.SetActive(true);
        heighestScore.gameObject.SetActive(true);
        scoreSlider.gameObject.SetActive(true);
        scoreSliderBG.gameObject.SetActive(true);
        input.gameObject.SetActive(true);
        startbtn.SetActive(true);
        roleSet.transform.localPosition = Vector3.down * 0.6f;
        PlayerPrefs.SetInt("playerId", roleId);
    }

    /// <summary>
    /// Called by the skin buttons: an unlocked skin becomes the previewed one; a locked one changes
    /// nothing.
    /// </summary>
    public void SelectRole(int id)
    {
        if (!XSingleton<UnlockManager>.Instance.Boxes[id].IsUnlock)
        {
            return;
        }
        roleId = id;
        for (int i = 0; i < roleSet.transform.childCount; ++i)
        {
            roleSet.transform.GetChild(i).gameObject.SetActive(i == roleId);
        }
        XSingleton<ADVManager>.Instance.Skin_Select_Click();
    }
    public void CloseSelectRole()
    {
        // Discards the preview: re-reads the saved id with the same fallback as `Start` and shows
        // only that skin.
        roleId = PlayerPrefs.GetInt("playerId", 0);
        if (roleId >= roleSet.transform.childCount)
        {
            roleId = 0;
        }

        for (int i = 0; i < roleSet.transform.childCount; ++i)
        {
            roleSet.transform.GetChild(i).gameObject.SetActive(i == roleId);
        }
    }

    public void InputFieldValueChanged()
    {
        XSingleton<ADVManager>.Instance.Name_Click();
    }


    public void OnClickSettingBtn()
    {
        // Shows the panel if it was hidden and hides it if it was shown, then flips the flag.
        setRoot.SetActive(!this.isShowSetRoot);
		XSingleton<ADVManager>.Instance.Setting_Click();
        isShowSetRoot = !isShowSetRoot;
    }

    public void OnClickNoAdsBtn()
    {
        BoxIO.Utils.Log("NoAds Clicked", "green");
		XSingleton<ADVManager>.Instance.No_ADS_Click();
    }

	public void OnItemPurchased () 
	{
        // After a purchase the no-ads button hides, the removal is stored and the banner is
        // destroyed.
        BoxIO.Utils.Log("You Purchased Succeed", "green");
        noAdsButton.gameObject.SetActive(false);
		BoxIO.Utils.SetRemoveAds ();
		DCGBannerAds.DestroyAd("ADV", AAManager.SlotId_01);
    }

	public void OnShakeSettingToogle (bool value) 
	{
		int toggleVal = value ? 1 : 0;
		Debug.Log (toggleVal);
		PlayerPrefs.SetInt("IsOpenShake", toggleVal);
	}
}
