// The "Stage01" scene as the host builds it: the shrine's bridge and rest area, the fortune box's
// close-ups, and the wallet, coin, bag and fortune views.
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

namespace Example
{
	public static class Stage01Scene
	{
		public static Stage01 stage;
		public static BgObjEvent kujibox;
		public static TweenPosition rod;
		public static List<BgObjEvent> drawers;

		public static void Build()
		{
			// Base must run first: it sets StageScene.bgobj and upscreen, which Room, Event and
			// UpView build under, and stage must exist before Make.Call can target it.
			stage = StageScene.Base<Stage01>();
			StageScene.Room("神社", "太鼓橋", "神社の太鼓橋");
			var rest = StageScene.Room("神社", "休憩所", "神社の休憩所");
			kujibox = StageScene.Event(rest, "くじ箱", 0, 0, Make.Call(stage, "OnKuziBox"));
			var bench = StageScene.Event(rest, "ベンチ", 1.5f, -1.5f, null);

			var sakura = StageScene.Room("アップ", "桜おみくじ", "桜おみくじ");
			rod = Make.Add<TweenPosition>(Make.Obj("おみくじ棒", sakura.transform, 0, 1),
				"from", new Vector3(0, 1, 0), "to", new Vector3(0, -1, 0), "duration", 1f);
			// The rod's tween is built disabled so it does not run at load; when it finishes it
			// calls OmikuziTweenFinish on the stage.
			rod.enabled = false;
			rod.onFinished = Make.Call(stage, "OmikuziTweenFinish");

			var box = StageScene.Room("アップ", "くじ箱", "くじ箱");
			// Both drawers start hidden and call the same OnOmikuziDrawer; the list keeps closed
			// at index 0 and open at index 1, as Omikuzi.drawers and Program's taps use them.
			drawers = new List<BgObjEvent>
			{
				StageScene.Event(box, "引き出し(閉)", 0, 0, Make.Call(stage, "OnOmikuziDrawer"), false),
				StageScene.Event(box, "引き出し(開)", 0, -0.5f, Make.Call(stage, "OnOmikuziDrawer"), false),
			};

			// The arguments after the tag come in pairs of event tag and handler, so "コイン" and
			// "お守り" get close-ups with nothing to tap.
			StageScene.UpView("財布", "100円", Make.Call(stage, "OnGetCoin"));
			StageScene.UpView("コイン");
			StageScene.UpView("おみくじ袋", "袋", Make.Call(stage, "OnOmikuzihukuroOpen"));
			StageScene.UpView("おみくじとお守り", "おみくじ", Make.Call(stage, "OnUpOmikuzi"), "お守り", Make.Call(stage, "OnUpOmamori"));
			StageScene.UpView("おみくじ", "おみくじ", Make.Call(stage, "OnUpOmikuziOpen")).gameObject.AddComponent<Animator>();
			StageScene.UpView("お守り");

			// The stage is given the same colliders that the bench's and kujibox's taps hit;
			// ToolBoxLock with no buttons gets an empty list.
			Make.Fill(stage,
				"bench", bench.GetColl2D,
				"omikuzi", new Stage01.Omikuzi { body = kujibox.GetColl2D, drawers = drawers, omikuzi_rod = rod },
				"toolbox_lock", StageScene.ToolBoxLock());
		}
	}
}
