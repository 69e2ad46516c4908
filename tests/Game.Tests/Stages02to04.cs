/*
 * Builds the stage 2, 3 and 4 scenes from the example's stage components, keeping handles to the
 * created objects in static fields that the tests read. The static constructor registers the
 * dialogue lines these stages ask for, keyed by stage and call name. Each stage method clears objs
 * and creates the stage base and its rooms. It then adds tappable events through Obj, wiring each
 * down event to a handler method by name, adds close-up views, and fills the stage's fields with
 * Make.Fill. Because objs is shared and cleared each time, it only holds the objects of the stage
 * built last.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using Example;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>The scenes of stages 2 to 4, built with the example's stage parts.</summary>
	public static class Stages02to04
	{
		/// <summary>
		/// Keyed by object name; Obj overwrites an existing entry, so the last object given a name
		/// wins.
		/// </summary>
		public static Dictionary<string, BgObjEvent> objs = new Dictionary<string, BgObjEvent>();
		public static List<ToolBoxLockButton> keys;
		public static GameObject lidopen;

		static Stages02to04()
		{
			var t = UIScene.Text;
			// Each call passes the text table, the stage key, the call name, then the lines;
			// Stage03Tests reads 少女 from the name label for lines prefixed 少女|.
			Dialogue.Add(t, "st2", "冒頭休憩所", "（休憩所に戻ってきた）");
			Dialogue.Add(t, "st2", "桜池前移動", "（池の向こうに桜が見える）");
			Dialogue.Add(t, "st2", "一本桜移動", "（舟で桜のもとへ）", "少女|ようこそ。");
			// Stages 3 and 4 share the same opening, girl and rest-area lines.
			foreach (var st in new[] { "st3", "st4" })
			{
				Dialogue.Add(t, st, "冒頭一本桜", "少女|また来たのね。");
				Dialogue.Add(t, st, "少女", "少女|探しものをしているの。");
				Dialogue.Add(t, st, "休憩所移動", "（休憩所だ）");
			}
			Dialogue.Add(t, "st3", "紙ひこうきゲット", "（紙ひこうきを折った）");
			Dialogue.Add(t, "st3", "紙ひこうき渡す", "少女|ありがとう！", "少女|これで飛ばせる。");
			Dialogue.Add(t, "st4", "スコップ入手", "（スコップを手に入れた）");
			Dialogue.Add(t, "st4", "スコップ渡す", "少女|それで掘れるね。");
		}

		/// <summary>The sakura with the fairy girl, and the pond in front of it, where the sakura is tapped.</summary>
		static Component Sakura(BaseGameManager stage)
		{
			// Used by stages 3 and 4. A tap on the girl goes to the behavior's OnFairyGirl, and a
			// tap on the sakura, at y=2 in the pond, goes to OnSakuraShow.
			var sakura = StageScene.Room("池", "一本桜", "池の一本桜");
			Obj(sakura, "少女", 0, 0, Make.Call(StageScene.behavior, "OnFairyGirl"));
			StageScene.Room("神社", "休憩所", "神社の休憩所");
			var pond = StageScene.Room("神社", "桜池前", "神社の桜池前");
			Obj(pond, "桜", 0, 2f, Make.Call(StageScene.behavior, "OnSakuraShow"));
			return pond;
		}

		public static Stage03.LightObj light;

		public static void Stage03()
		{
			objs.Clear();
			var stage = StageScene.Base<Stage03>();
			var pond = Sakura(stage);
			var rock = Obj(pond, "岩", -1.5f, 0, Make.Call(stage, "OnRock"));
			// Once enabled, the rock slides from x=-1.5 to x=-2.5 over half a second. It starts
			// disabled and calls RockTweenFinish when it ends.
			var rocktween = Make.Add<TweenPosition>(rock.gameObject, "from", new Vector3(-1.5f, 0, 0), "to", new Vector3(-2.5f, 0, 0), "duration", 0.5f);
			rocktween.enabled = false;
			rocktween.onFinished = Make.Call(stage, "RockTweenFinish");
			var lamp = Obj(pond, "灯り", 1.5f, 0, Make.Call(stage, "OnLight"));
			// Three sprite renderers, 光0 to 光2, under the pond serve as the illumins indexed by
			// tap count, and rotes gives 0, 30 and 60 degrees for counts 0, 1 and 2.
			light = new Stage03.LightObj
			{
				body = lamp,
				rocktween = rocktween,
				illumins = Enumerable.Range(0, 3).Select(i => Make.Obj("光" + i, pond.transform).AddComponent<SpriteRenderer>()).ToList(),
				rotes = new List<float> { 0f, 30f, 60f },
			};
			var item = new Stage03.Item
			{
				eda = Obj(pond, "枝", -1.5f, -1.5f, Make.Call(stage, "OnGetEda")),
				paperair = Obj(pond, "紙", 1.5f, -1.5f, Make.Call(stage, "OnGetPaperAirplane")),
			};
			StageScene.UpView("枝");
			StageScene.UpView("紙飛行機");
			// Hands the light and item objects to the stage as name-value pairs for its lightobj
			// and item fields.
			Make.Fill(stage, "lightobj", light, "item", item);
		}

		/// <summary>
		/// Ten sprites named 0 to 9, indexed by digit, built once; Stage04Tests compares panel
		/// sprites against these by reference.
		/// </summary>
		public static List<Sprite> digits = Enumerable.Range(0, 10).Select(i => Host.Sprite(i.ToString())).ToList();

		public static void Stage04()
		{
			objs.Clear();
			var stage = StageScene.Base<Stage04>();
			var pond = Sakura(stage);
			var key = Obj(pond, "鍵", -1.5f, 0, Make.Call(stage, "OnGetKey"));
			var shelf = Obj(pond, "棚の錠", 1.5f, 0, Make.Call(stage, "OnShelfLock"));
			var box = Obj(pond, "箱", 1.5f, 0, Make.Call(stage, "OnGetBox"));
			// The box has the shelf lock's x and y but sits back at z=0.1, and the tests only
			// reach it once the lock is deactivated.
			box.transform.localPosition = new Vector3(1.5f, 0, 0.1f);

			StageScene.UpView("鍵");
			var boxview = StageScene.UpView("箱", "蓋", Make.Call(stage, "OnCoverOpen"), "スコップ", Make.Call(stage, "OnGetSukoppu"));
			boxview.transform.Find("スコップ").localPosition = new Vector3(-2.1f, 0, 0.1f);
			var dialview = StageScene.UpView("箱の鍵");
			var boxlock = dialview.gameObject.AddComponent<BoxLock>();
			var panels = new List<UpObjEvent>();
			for (int i = 0; i < 6; i++)
			{
				// Six panels spaced 0.8 apart from x=-2, so panel 0 sits at -2 and panel 5 at 2.
				var panel = Make.Obj("panel" + i, dialview.transform, -2f + i * 0.8f, 0);
				panel.AddComponent<SpriteRenderer>();
				Make.Box(panel, 0.7f, 0.7f);
				var evt = Make.Add<UpObjEvent>(panel, "eventtag", "panel" + i);
				// Each panel's down event calls BoxLock.OnPanel with the panel's own index.
				evt.downevent = Make.Call(boxlock, "OnPanel", i);
				panels.Add(evt);
			}
			Make.Fill(boxlock, "sprites", digits, "buttons", panels);
			StageScene.UpView("スコップ");
			Make.Fill(stage, "item", new Stage04.Item { key = key, box = box }, "shelflock", shelf);
		}

		static BgObjEvent Obj(Component room, string name, float x, float y, List<EventDelegate> down, bool active = true)
		{
			// Stores the event in objs under its name and returns it.
			return objs[name] = StageScene.Event(room, name, x, y, down, active);
		}

		public static void Stage02()
		{
			objs.Clear();
			var stage = StageScene.Base<Stage02>();
			var behavior = StageScene.behavior;
			var rest = StageScene.Room("神社", "休憩所", "神社の休憩所");
			var pond = StageScene.Room("神社", "桜池前", "神社の桜池前");
			StageScene.Room("池", "一本桜", "池の一本桜");
			var box = StageScene.Room("アップ", "道具箱", "道具箱");

			// Tapping the tool box opens the 道具箱 close-up room through the stage's BgUp.
			Obj(rest, "道具箱", -1.5f, 0, Make.Call(stage, "BgUp", "道具箱"));
			var lidclose = Make.Obj("蓋(閉)", rest.transform, -1.5f, 1f);
			lidopen = Make.Obj("蓋(開)", rest.transform, -1.5f, 1.5f, false);
			var bucket = Make.Add<TweenPosition>(Make.Obj("バケツ", rest.transform, -1.5f, 0.5f),
				"from", new Vector3(-1.5f, 0.5f, 0), "to", new Vector3(0.5f, 0.5f, 0), "duration", 0.5f);
			bucket.enabled = false;
			bucket.onFinished = Make.Call(behavior, "BucketTweenFinish");
			var oldkey = Obj(rest, "古い鍵", 1.5f, 0, Make.Call(stage, "OnGetKey"));
			// The old key starts untappable, with its collider off.
			oldkey.GetColl2D.enabled = false;
			Make.Fill(behavior, "toolboxlid_close", lidclose, "toolboxlid_open", lidopen, "bucket", bucket);

			var chain = Obj(pond, "鎖の錠", 0, 0, Make.Call(stage, "OnShipChainLock"));
			var boat = Obj(pond, "舟", 0, 0, Make.Call(behavior, "OnSakuraShow"));
			boat.transform.localPosition = new Vector3(0, 0, 0.1f);

			var toolbox = Make.Obj("ToolBoxLock", box.transform).AddComponent<ToolBoxLock>();
			keys = new List<ToolBoxLockButton>();
			for (int i = 0; i < 8; i++)
			{
				// Eight keys in two rows of four. i%4 puts the columns at -1.4, -0.5, 0.4 and 1.3,
				// and keys 0 to 3 take the top row at y=0.5.
				var key = Obj(box, "key" + i, -1.4f + (i % 4) * 0.9f, i < 4 ? 0.5f : -0.5f, Make.Call(toolbox, "OnButtonKey", i));
				var button = key.gameObject.AddComponent<ToolBoxLockButton>();
				button.coll = key.GetColl2D;
				button.normal = Make.Obj("normal", key.transform);
				// Each button has a normal child that shows and a push child that starts hidden.
				button.push = Make.Obj("push", key.transform, active: false);
				keys.Add(button);
			}
			toolbox.lockbody = new StageExtension.ObjBase { body = Make.Obj("錠", box.transform, 0, 2f) };
			Make.Fill(toolbox, "buttons", keys);
			StageScene.UpView("古い鍵");
			Make.Fill(stage, "toolbox_lock", toolbox, "item_oldkey", oldkey, "shipchain_lock", chain);
		}
	}
}
