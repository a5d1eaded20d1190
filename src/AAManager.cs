/*
 * Runs the game's ad SDK from one persistent object. Start initialises the SDK and attaches every
 * banner, interstitial and rewarded callback, then a coroutine requests the three slots one after
 * another. Load-success callbacks set a ready flag for each slot, and the public Show methods
 * check that flag before displaying. Close callbacks clear the flag, act on the result through
 * CubeMananger or a scene load, and request a new ad for the same slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AAManager : MonoBehaviour
{
	public static AAManager instance;

	[HideInInspector]
	public bool _is_ad_01_load_success;

	[HideInInspector]
	public bool _is_ad_02_load_success;

	[HideInInspector]
	public bool _is_ad_03_load_success;

	[HideInInspector]
	public int countNum;

	public const string SlotId_01 = "31001";

	public const string SlotId_02 = "31002";

	public const string SlotId_03 = "31003";

	/// <summary>
	/// The first instance becomes the shared instance, and any later copy destroys its own
	/// GameObject.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		string url = "http://ads.example";
		DCGAds.InitializeSDK("ADV", url, "YOUR_APP_ID", "YOUR_APP_KEY");
		// Handlers are attached here, before DelayLoadAds issues any load request.
		DCGRewardsAds.onLoadSuccessHandler += rewardAdOnLoadSuccess;
		DCGRewardsAds.onLoadErrorHandler += rewardAdOnLoadError;
		DCGRewardsAds.onShowHandler += rewardAdOnShowStart;
		DCGRewardsAds.onCloseHandler += rewardAdOnShowFinish;
		DCGRewardsAds.onShowErrorHandler += rewardAdOnShowError;
		DCGInterstitialAds.onLoadSuccessHandler += interAdOnLoadSuccess;
		DCGInterstitialAds.onLoadErrorHandler += interAdOnLoadError;
		DCGInterstitialAds.onCloseHandler += interAdOnClose;
		DCGInterstitialAds.onClickedHandler += interAdOnClicked;
		DCGBannerAds.onLoadSuccessHandler += bannerAdOnLoadSuccess;
		DCGBannerAds.onLoadErrorHandler += bannerAdOnLoadError;
		DCGBannerAds.onClickedHandler += bannerAdOnClicked;
		DCGBannerAds.onCloseHandler += bannerAdOnClose;
		StartCoroutine(DelayLoadAds());
	}

	/// <summary>
	/// Spaces out the requests: the banner after 1 s, only when ads are not removed, then the
	/// interstitial 0.5 s later and the rewarded ad another 0.5 s after that. That is about 2 s in
	/// total with the banner, or 1 s without it.
	/// </summary>
	private IEnumerator DelayLoadAds()
	{
		if (!BoxIO.Utils.IsRemovedAds())
		{
			yield return new WaitForSeconds(1f);
			DCGBannerAds.ShowAd("ADV", SlotId_01, BannerAd.POSTION_BOTTOM);
		}
		yield return new WaitForSeconds(0.5f);
		DCGInterstitialAds.LoadAd("ADV", SlotId_02);
		yield return new WaitForSeconds(0.5f);
		DCGRewardsAds.LoadRewardAd("ADV", SlotId_03);
		BoxIO.Utils.Log("DelayLoadAds ", "green");
	}

	public void rewardAdOnLoadSuccess(string slotId)
	{
		BoxIO.Utils.Log("rewardAdOnLoadSuccess " + slotId, "green");
		if (slotId.Equals(SlotId_03))
		{
			_is_ad_03_load_success = true;
		}
	}

	public void rewardAdOnLoadError(string slotId, string errMsg)
	{
	}

	public void rewardAdOnShowStart(string slotId)
	{
	}

	/// <summary>
	/// For the rewarded slot, shouldReward chooses between reviving and giving up. A new load for
	/// the same slot is requested for any slot, so each showing is followed by a fresh request.
	/// </summary>
	public void rewardAdOnShowFinish(string slotId, bool shouldReward)
	{
		if (slotId.Equals(SlotId_03))
		{
			if (shouldReward)
			{
				CubeMananger.Instance.ClickAddLife();
			}
			else
			{
				CubeMananger.Instance.ClickGiveUp();
			}
			_is_ad_03_load_success = false;
		}
		DCGRewardsAds.LoadRewardAd("ADV", slotId);
	}

	public void rewardAdOnShowError(string slotId, string errMsg)
	{
	}

	public void interAdOnLoadSuccess(string slotId)
	{
		BoxIO.Utils.Log("interAdOnLoadSuccess " + slotId, "green");
		if (slotId.Equals(SlotId_02))
		{
			_is_ad_02_load_success = true;
		}
	}

	public void interAdOnLoadError(string slotId, string errMsg)
	{
		print("插屏广告加载或展示失败" + slotId + errMsg);
	}

	/// <summary>
	/// Closing the interstitial slot loads MainMenu and clears its ready flag before a replacement
	/// is requested.
	/// </summary>
	public void interAdOnClose(string slotId)
	{
		if (slotId.Equals(SlotId_02))
		{
			SceneManager.LoadScene("MainMenu");
			_is_ad_02_load_success = false;
		}
		DCGInterstitialAds.LoadAd("ADV", slotId);
	}

	public void interAdOnClicked(string slotId)
	{
	}

	public void bannerAdOnLoadSuccess(string slotId)
	{
		BoxIO.Utils.Log("bannerAdOnLoadSuccess " + slotId, "green");
		if (slotId.Equals(SlotId_01))
		{
			_is_ad_01_load_success = true;
		}
	}

	public void bannerAdOnLoadError(string slotId, string errMsg)
	{
	}

	public void bannerAdOnClicked(string slotId)
	{
	}

	public void bannerAdOnClose(string slotId)
	{
		// Showing the banner again on close keeps it at the bottom unless ads have been removed.
		if (!BoxIO.Utils.IsRemovedAds() && slotId.Equals(SlotId_01))
		{
			DCGBannerAds.ShowAd("ADV", SlotId_01, BannerAd.POSTION_BOTTOM);
		}
	}

	/// <summary>
	/// Returns true on every other call, starting with the first: calls 1, 2 and 3 give countNum 1,
	/// 2 and 3 and return true, false, true.
	/// </summary>
	public bool SetAdvOne()
	{
		countNum++;
		return countNum % 2 != 0;
	}

	/// <summary>
	/// The ready flag is read once, before the 0.2 s wait. If the slot has not loaded, the call
	/// does nothing and requests no load.
	/// </summary>
	private IEnumerator DelayShowInterstitialAd(string Slotid)
	{
		if (_is_ad_02_load_success)
		{
			yield return new WaitForSeconds(0.2f);
			DCGInterstitialAds.ShowAd("ADV", Slotid);
		}
	}

	private IEnumerator DelayShowRewardAd(string Slotid)
	{
		if (_is_ad_03_load_success)
		{
			yield return new WaitForSeconds(0.2f);
			DCGRewardsAds.PlayRewardAd("ADV", Slotid);
		}
	}

	public void ShowInterstitialAd(string Slotid)
	{
		StartCoroutine(DelayShowInterstitialAd(Slotid));
	}

	public void ShowRewardAd(string Slotid)
	{
		StartCoroutine(DelayShowRewardAd(Slotid));
	}
}
