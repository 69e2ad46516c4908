// The additive "UI" scene as the host builds it: the UI Root with its manager, tool bar, menu,
// stage clear, text window and sakura caption. UI objects sit left of the stage (x -50) on the
// UI layer, seen by their own camera.
using System.Collections.Generic;
using EscapeSystem;
using UI;
using UI.TextWindowExtention.Chara;
using UnityEngine;

namespace Example
{
	public static class UIScene
	{
		/// <summary>
		/// UI objects sit at x -50, apart from BgCamera at x 0 and UpCamera at StageScene.UpX (50);
		/// StageScene also places the item bar at this x.
		/// </summary>
		public const float X = -50f;
		/// <summary>The dialogue asset the text window carries; hosts add the levels they play.</summary>
		public static TextDataAsset Text = Dialogue.Asset();

		public static UIManager manager;
		public static Camera camera;
		public static UIToolBar toolbar;
		public static UIBottombar bottombar;
		public static UITopbar topbar;
		public static UIJoyStick joystick;
		public static UIMenu menu;
		public static UIStageClear clear;
		/// <summary>
		/// These are kept so Program can wait on clearobj becoming active in the hierarchy.
		/// </summary>
		public static GameObject clearpanel, clearobj;
		public static UITextWindow textwindow;
		/// <summary>
		/// These are kept so Watch can read the shown line and the speaker's name each frame.
		/// </summary>
		public static UILabel linelabel, namelabel;
		public static UISakuraText sakuratext;

		public static void Build()
		{
			// The root has no parent, so Make.Obj copies no layer and it is set by hand; every
			// child made through Make.Obj under it then copies layer 5.
			var root = Make.Obj("UI Root", null, X, 0);
			root.layer = Make.UILayer;
			var t = root.transform;
			camera = Make.Obj("Camera", t).AddComponent<Camera>();
			// At local z -10 under the root, the camera sits at world (-50, 0, -10), facing the UI
			// objects at z 0.
			camera.transform.localPosition = new Vector3(0, 0, -10);
			camera.gameObject.AddComponent<UICamera>();
			var upparent = Make.Obj("UpObjParent", t);

			ToolBar(t);
			Menu(t);
			StageClear(t);
			TextWindow(t);

			var sakura = Make.Obj("SakuraText", t);
			// The sakura caption starts hidden and fully transparent; its tween goes from alpha 0
			// to 1 over one second, and it is disabled so it runs only once something enables it.
			var sakurabody = Make.Obj("Body", sakura.transform, active: false);
			var sakuralabel = sakurabody.AddComponent<UILabel>();
			sakuralabel.alpha = 0f;
			var sakuratween = Make.Add<TweenAlpha>(sakurabody, "from", 0f, "to", 1f, "duration", 1f);
			sakuratween.enabled = false;
			sakuratext = Make.Add<UISakuraText>(sakura, "body", sakurabody, "tween", sakuratween);

			manager = Make.Add<UIManager>(root, "upobj_parent", upparent.transform);
		}

		static void ToolBar(Transform parent)
		{
			var bar = Make.Obj("ToolBar", parent);
			// The top bar sits at y 4.6 and the bottom bar at y -4.6, mirrored about the root.
			var top = Make.Obj("Topbar", bar.transform, 0, 4.6f);
			top.AddComponent<UIAnchor>();
			topbar = Make.Add<UITopbar>(top,
				"stagenumber_label", Make.Label("StageNumber", top.transform),
				"home_button", Make.Button("Home", top.transform, -2.2f),
				"select_button", Make.Button("Select", top.transform, 2.2f),
				"bgname_label", Make.Label("BgName", top.transform),
				"bgtag_label", Make.Label("BgTag", top.transform),
				"itembox_obj", Make.Obj("ItemBox", top.transform));

			var bottom = Make.Obj("Bottombar", bar.transform, 0, -4.6f);
			bottom.AddComponent<UIAnchor>();
			var stick = Make.Obj("JoyStick", bottom.transform, 1.6f, 1.4f);
			var stickbg = Make.Sprite("Bg", stick.transform);
			stickbg.height = 2;
			joystick = Make.Add<UIJoyStick>(stick, "joystick", Make.Sprite("Knob", stickbg.transform), "bgsprite", stickbg);
			bottombar = Make.Add<UIBottombar>(bottom,
				"left", Arrow("Left", bottom.transform, -2.4f),
				"right", Arrow("Right", bottom.transform, 2.4f),
				"upclose", Make.Button("UpClose", bottom.transform, 0),
				"bgupclose", Make.Button("BgUpClose", bottom.transform, 0.8f),
				"bg05close", Make.Button("Bg05Close", bottom.transform, -0.8f),
				"bg06close", Make.Button("Bg06Close", bottom.transform, -1.6f),
				"joystick", joystick);
			// Only the Bg05Close and Bg06Close buttons start hidden; UpClose, BgUpClose and the
			// arrows stay as built.
			bottombar.GetBg05Close.IsActive = false;
			bottombar.GetBg06Close.IsActive = false;
			toolbar = Make.Add<UIToolBar>(bar, "topbar", topbar, "bottombar", bottombar);
		}

		/// <summary>
		/// This builds a sprite with a 0.6 by 0.6 box on the UI layer, as Make.Button does, but
		/// fills ArrowObj's "_arrow" field, which Player.Arrow reaches through CachedTransform.
		/// </summary>
		static UIBottombar.ArrowObj Arrow(string name, Transform parent, float x)
		{
			var sprite = Make.Sprite(name, parent, x);
			sprite.gameObject.layer = Make.UILayer;
			Make.Box(sprite.gameObject, 0.6f, 0.6f);
			return Make.Fill(new UIBottombar.ArrowObj(), "_arrow", sprite);
		}

		static void Menu(Transform parent)
		{
			var go = Make.Obj("Menu", parent);
			// The menu body starts hidden; its seven buttons stack down one unit apart, from y 2
			// for home to y -4 for escape.
			var body = Make.Obj("Body", go.transform, active: false);
			var buttons = new UIMenu.Button
			{
				home = Make.Button("MenuHome", body.transform, 0, 2),
				stageselect = Make.Button("MenuSelect", body.transform, 0, 1),
				back = Make.Button("MenuBack", body.transform, 0, 0),
				hint = Make.Button("MenuHint", body.transform, 0, -1),
				answer = Make.Button("MenuAnswer", body.transform, 0, -2),
				mail = Make.Button("MenuMail", body.transform, 0, -3),
				escape = Make.Button("MenuEscape", body.transform, 0, -4),
			};
			menu = Make.Add<UIMenu>(go, "body", body, "button", buttons, "dollfes", new UIMenu.DollFes());
		}

		static void StageClear(Transform parent)
		{
			var go = Make.Obj("StageClear", parent);
			// The panel and the Clear object under it both start hidden, so the clear screen
			// counts as shown only once both are turned on.
			clearpanel = Make.Obj("Panel", go.transform, active: false);
			var fade = Make.Obj("ClearFade", clearpanel.transform, active: false);
			var fadesprite = Make.Obj("FadeSprite", fade.transform);
			fadesprite.AddComponent<UISprite>();
			var button = Make.Sprite("ClearButton", clearpanel.transform, 0, -1);
			button.gameObject.layer = Make.UILayer;
			// The clear button's box is 2 by 1, larger than the 0.6 by 0.6 buttons; its alpha
			// tween from 0 to 1 over half a second starts disabled.
			Make.Box(button.gameObject, 2f, 1f);
			var buttontween = Make.Add<TweenAlpha>(button.gameObject, "from", 0f, "to", 1f, "duration", 0.5f);
			buttontween.enabled = false;
			clearobj = Make.Obj("Clear", clearpanel.transform, active: false);
			clear = Make.Add<UIStageClear>(go,
				"panel", clearpanel, "clearfade", fade, "fadesprite", fadesprite,
				"clearbutton", buttontween, "clearobj", clearobj);
		}

		static void TextWindow(Transform parent)
		{
			var go = Make.Obj("TextWindow", parent);
			var body = Make.Obj("Body", go.transform, active: false);
			// The name plate serves as its own body, so showing or hiding the plate shows or hides
			// its label with it.
			var plate = Make.Obj("NamePlate", body.transform, -1.5f, -2.6f);
			namelabel = Make.Label("Label", plate.transform);
			var nameplate = Make.Add<UITextWindowNamePlate>(plate, "body", plate, "label", namelabel);
			var window = Make.Obj("Window", body.transform, 0, -3.4f);
			var labelobj = Make.Obj("WindowLabel", window.transform);
			linelabel = labelobj.AddComponent<UILabel>();
			var windowlabel = Make.Add<UITextWindowLabel>(labelobj, "body", labelobj, "label", linelabel);
			var chara = Make.Add<UITextWindowChara>(Make.Obj("Chara", body.transform), "charas", new List<CharaSprite>());
			// Send sits at the same spot as Window, (0, -3.4), with a 5.6 by 1.6 box over it; this
			// is the collider Player.Dialogue checks before each OnSend.
			var send = Make.Obj("Send", body.transform, 0, -3.4f);
			send.layer = Make.UILayer;
			var sendbutton = Make.Box(send, 5.6f, 1.6f);
			// The window reads its lines from the shared Text asset.
			textwindow = Make.Add<UITextWindow>(go,
				"body", body, "nameplate", nameplate, "windowlabel", windowlabel,
				"textasset", Text, "chara", chara, "sendbutton", sendbutton);
		}
	}
}
