// Stand-ins for the ad services (banners, rectangles, interstitials, reward videos, the
// cross-promotion banner): services, not rebuilt. They keep what is shown so a run can read it;
// no video is ever ready unless a test's own call says so.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	static AdManager instance;
	public static AdManager Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<AdManager>();
			return instance;
		}
	}
	public static bool IsAd;
	/// <summary>What is on screen now: banners, rectangles and web-view banners by tag.</summary>
	public List<string> shown = new List<string>();
	public bool isinit;

	public void Init() { isinit = true; }
	public void BannerShow(string tag) { Show("banner:" + tag); }
	public void BannerHide(string tag = "") { Hide("banner:", tag); }
	public void RectangleShow(string tag) { Show("rectangle:" + tag); }
	public void RectangleHide(string tag = "") { Hide("rectangle:", tag); }
	public void WebViewBannerShow(string tag) { Show("webview:" + tag); }
	public void WebViewBannerHide(string tag = "") { Hide("webview:", tag); }

	void Show(string key) { if (!shown.Contains(key)) shown.Add(key); }
	/// <summary>An empty tag hides every ad of that kind.</summary>
	void Hide(string kind, string tag)
	{
		if (string.IsNullOrEmpty(tag)) shown.RemoveAll(s => s.StartsWith(kind));
		else shown.Remove(kind + tag);
	}
}

public class AdInterstitial : MonoBehaviour
{
	static AdInterstitial instance;
	public static AdInterstitial Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<AdInterstitial>();
			return instance;
		}
	}
	public static bool IsExclusion;
	public Action OnMaioReward;
	Action unityadsfinished;
	public bool isinit;
	public int fullscreenshows;
	public int stageselectshows;
	/// <summary>A reward video on screen; it ends only when the test's own call ends it.</summary>
	public bool isvideoshowing;

	public void Init() { isinit = true; }
	public void FullScreenAdShow() { fullscreenshows++; }
	public void StageSelectAdShow() { stageselectshows++; }
	public void SetUnityAdsEventFinished(Action finished) { unityadsfinished = finished; }
	public void UnityAdsShow()
	{
		if (UnityAdsUtility.IsReady()) isvideoshowing = true;
	}
	/// <summary>For a test: the video shown plays to its end.</summary>
	public void VideoFinish()
	{
		if (!isvideoshowing) return;
		isvideoshowing = false;
		if (unityadsfinished != null) unityadsfinished();
	}
}

public static class UnityAdsUtility
{
	static bool ready;
	public static bool IsReady() { return ready; }
	/// <summary>For a test's own call only.</summary>
	public static void SetReady(bool isready) { ready = isready; }
}

public static class Maio
{
	public static bool CanShow() { return false; }
}

public class AdEscapeBaner : MonoBehaviour
{
	public bool isinit;
	public bool isshown;
	public void Init() { isinit = true; }
	public void Show() { isshown = true; }
	public void Hide() { isshown = false; }
}
