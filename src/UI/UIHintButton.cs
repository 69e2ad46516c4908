/*
 * Slider button that opens and closes a UIHintView and chooses whether it shows the hint text or
 * the answer text. Init must run before the slider is used: it stores the manager, builds the hint
 * and answer keys and passes dltextpaths to the view's Init. OnHintSlider flips isswitch, plays
 * the slider tween and tints the lamp. While the hint is open it hides the manager's text window,
 * and on closing it brings that window back only if it had been visible before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// ヒント用
    /// </summary>
	public class UIHintButton : MonoBehaviour, IUIObject
	{
		[SerializeField]
		private TweenPosition sliderbutton;
		[SerializeField]
		private UI2DSprite hintlamp;
		[SerializeField]
		private UIHintView hintview;
		[SerializeField]
		private List<string> dltextpaths;

		[SerializeField]
		private List<GameObject> hintlabels;

		private BaseGameManager manager;
		private System.Action buttonevent;
		private bool isswitch;
		private bool istextwindow;
		private string hinttag;
		private string answertag;
		private int stageid = 1;

		public bool IsAnswer { get; private set; }

		public bool IsActive { get { return hintview.IsActive; } set { hintview.IsActive = value; } }

		public void SetButtonEvent(Action callback)
		{
			buttonevent = callback;
		}

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			stageid = SceneMerge.GetActiveSceneID();

			hinttag = PublicMethod.StringBuild("hint");
			answertag = PublicMethod.StringBuild("answer");

			if (hintview != null)
				hintview.Init(dltextpaths.ToArray());
		}

		public void OnHintSlider()
		{
			{
				isswitch = !isswitch;
				sliderbutton.Play(isswitch);
				hintlamp.color = isswitch ? Color.white : Color.gray;
				IsActive = isswitch;

				// Shows the answer text once OnAnswer has set IsAnswer, otherwise the hint text.
				hintview.TextUpdate(IsAnswer == false ? hinttag : answertag);

				if (buttonevent != null)
					buttonevent();

				if (IsActive)
				{
					if (manager.GetTextWindow.IsActive)
					{
						istextwindow = true;
						manager.GetTextWindow.IsActive = false;
					}
				}
				else
				{
					if (istextwindow)
					{
						manager.GetTextWindow.IsActive = true;
						// When the text window is restored, the bottom toolbar is hidden again.
						manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
					}

					istextwindow = false;
				}
			}
		}

		public void SliderTweenFinish()
		{

		}

		/// <summary>
		/// Closing is just another toggle, so it closes the hint only when the hint is currently
		/// open.
		/// </summary>
		public void OnClose()
		{
			OnHintSlider();
		}

		/// <summary>
		/// IsAnswer is never reset in this class, so once OnAnswer runs, every later toggle shows
		/// the answer text.
		/// </summary>
		public void OnAnswer()
		{
			IsAnswer = true;
			// hintlabels needs at least two entries: the first is hidden and the second is shown.
			hintlabels[0].SetActive(false);
			hintlabels[1].SetActive(true);

			hintview.TextUpdate(answertag);
		}

		public void TextUpDate()
		{
		}
	}
}
