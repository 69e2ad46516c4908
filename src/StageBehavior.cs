using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The shrine's gimmicks shared by the stages. Each public handler is a tap the scene wires; it
/// does the view change its name says and raises the event the stage listens to.
/// </summary>
public class StageBehavior : StageExtension.BaseQuestion
{
	[Serializable]
	public class BgPlace
	{
		public string location;
		public string tag;
	}

	[SerializeField]
	private BgPlace sakura = new BgPlace { location = "池", tag = "一本桜" };
	[SerializeField]
	private BgPlace sakura_back = new BgPlace { location = "神社", tag = "桜池前" };
	[SerializeField]
	private BgPlace zoukibayashi = new BgPlace { location = "雑木林", tag = "雑木林" };
	[SerializeField]
	private GameObject toolboxlid_close;
	[SerializeField]
	private GameObject toolboxlid_open;
	[SerializeField]
	private TweenPosition bucket;
	[SerializeField]
	private string omikuzi_uptag = "おみくじ";
	[SerializeField]
	private string omikuzi_anima = "開く";

	public event Action<bool> OnBgSakuraEvent;
	public event Action OnFairyGirlEvent;
	public event Action OnBucketTweenFinish;
	public event Action OnToolBoxLidClose;
	public event Action OnBgZoukibayashiFadeEvent;
	public event Action<bool> OnBgZoukibayashiEvent;

	/// <summary>The sakura tapped: its view is shown with the bottom bar's bg05 close button.</summary>
	public void OnSakuraShow()
	{
		manager.BgMove(sakura.location, sakura.tag);
		manager.GetToolBar.Bottombar.IsArrowActive(UI.UIBottombar.ArrowType.All, false);
		manager.GetToolBar.Bottombar.GetBg05Close.IsActive = true;
		if (OnBgSakuraEvent != null) OnBgSakuraEvent(true);
	}

	/// <summary>The bg05 close button: back from the sakura.</summary>
	public void OnSakuraClose()
	{
		manager.GetToolBar.Bottombar.GetBg05Close.IsActive = false;
		manager.BgMove(sakura_back.location, sakura_back.tag);
		if (OnBgSakuraEvent != null) OnBgSakuraEvent(false);
	}

	public void OnFairyGirl()
	{
		if (OnFairyGirlEvent != null) OnFairyGirlEvent();
	}

	/// <summary>The toolbox lid opens and the bucket inside slides out.</summary>
	public void OnToolBoxLidOpen()
	{
		toolboxlid_close.SetActive(false);
		toolboxlid_open.SetActive(true);
		bucket.PlayForward();
	}

	/// <summary>The bucket's tween has ended (its onFinished).</summary>
	public void BucketTweenFinish()
	{
		if (bucket.isForward && OnBucketTweenFinish != null) OnBucketTweenFinish();
	}

	/// <summary>The open lid tapped: it shuts over the bucket.</summary>
	public void ToolBoxLidClose()
	{
		toolboxlid_open.SetActive(false);
		toolboxlid_close.SetActive(true);
		bucket.PlayReverse();
		if (OnToolBoxLidClose != null) OnToolBoxLidClose();
	}

	/// <summary>The fortune opens in its close-up.</summary>
	public void OnUpOmikuziOpen()
	{
		GetUpScreen.UpObjAnimationPlay(omikuzi_uptag, 0, omikuzi_anima);
	}

	/// <summary>The way into the grove tapped: a fade into the grove.</summary>
	public void OnBgZoukibayashi()
	{
		StartCoroutine(IZoukibayashi());
	}

	private IEnumerator IZoukibayashi()
	{
		if (OnBgZoukibayashiFadeEvent != null) OnBgZoukibayashiFadeEvent();
		yield return CameraFade.Trans(0.5f, 0.5f, () =>
		{
			manager.BgMove(zoukibayashi.location, zoukibayashi.tag);
		});
		if (OnBgZoukibayashiEvent != null) OnBgZoukibayashiEvent(true);
	}
}
