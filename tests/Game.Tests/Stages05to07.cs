/*
 * Builds the scenes for stages 5, 6, 7 and the stage-0 room, plus the tutorial and password-input
 * UI. The static constructor registers the dialogue lines each stage requests; many are just the
 * call name in brackets, which the tests match on the line label. Shrine creates the shared rooms
 * and stores them in rooms as stairs, rest area, pond and sakura, so the stage methods index
 * rooms[1] and rooms[3] only after calling it. Each stage method then adds events through Obj and
 * close-up views, and fills the stage's fields with Make.Fill. The static fields keep the handles
 * that the tests use.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using EscapeSystem.ObjReference;
using Example;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>The scenes of stages 5 to 7 and stage 0, built with the example's stage parts.</summary>
	public static class Stages05to07
	{
		public static Dictionary<string, BgObjEvent> objs = new Dictionary<string, BgObjEvent>();
		public static UISt05Tutorial tutorial;
		public static UISakuraInput sakurainput;
		public static UIInput input;
		public static Stage06.Butterfly butterfly;
		public static GameObject zoukibutton;
		public static List<BgObjEvent> zoukis, holes;
		public static EscapeDoor door;
		public static Animator dooranima;

		static Stages05to07()
		{
			var t = UIScene.Text;
			Dialogue.Add(t, "st5", "冒頭大階段", "（大きな階段だ）");
			Dialogue.Add(t, "st5", "色鬼１", "少女|色鬼をしましょう。まずは赤。");
			// Five numbered move lines, マップ移動1 to マップ移動5, which Stage05Tests reads back as
			// （移動n回目）.
			for (int i = 1; i <= 5; i++) Dialogue.Add(t, "st5", "マップ移動" + i, "（移動" + i + "回目）");
			Dialogue.Add(t, "st5", "マップ移動制限", "少女|動きすぎ！");
			Dialogue.Add(t, "st5", "色鬼失敗", "少女|最初からね。");
			// The full-width digits build both the call names and the line text.
			foreach (var n in new[] { "１", "２", "３" })
			{
				Dialogue.Add(t, "st5", "色鬼" + n + "桜の精", "少女|次の色は" + n + "番目。");
				Dialogue.Add(t, "st5", "色鬼" + n + "クリア", "少女|" + n + "番目の色、見つけたね。");
			}
			foreach (var st in new[] { "st6", "st7" }) Dialogue.Add(t, st, "少女", "少女|なあに？");
			Dialogue.Add(t, "st6", "冒頭一本桜", "少女|蝶々が飛んでいる。");
			foreach (var call in new[] { "蝶々飛んでる", "蝶々素手", "道具完成", "蝶々道具１", "蝶々道具２", "蝶々道具３", "雑木林" })
				Dialogue.Add(t, "st6", call, "（" + call + "）");
			Dialogue.Add(t, "st7", "冒頭雑木林", "（雑木林に迷い込んだ）");
			foreach (var call in new[] { "雑木林失敗1", "雑木林失敗2", "雑木林成功", "宝箱ゲット", "イベント後", "入力失敗", "入力成功", "桜開花" })
				Dialogue.Add(t, "st7", call, "（" + call + "）");
		}

		static BgObjEvent Obj(Component room, string name, float x, float y, List<EventDelegate> down, bool active = true)
		{
			return objs[name] = StageScene.Event(room, name, x, y, down, active);
		}

		/// <summary>The shrine's rooms with the sakura and the fairy girl; returns the pond.</summary>
		static Component Shrine(string first)
		{
			objs.Clear();
			// stairs stays null unless first is 大階段, so rooms[0] is null for stages 6 and 7.
			Component stairs = null;
			if (first == "大階段") stairs = StageScene.Room("神社", "大階段", "神社の大階段");
			var rest = StageScene.Room("神社", "休憩所", "神社の休憩所");
			var pond = StageScene.Room("神社", "桜池前", "神社の桜池前");
			Obj(pond, "桜", 0, 2f, Make.Call(StageScene.behavior, "OnSakuraShow"));
			var sakura = StageScene.Room("池", "一本桜", "池の一本桜");
			Obj(sakura, "少女", 0, 0, Make.Call(StageScene.behavior, "OnFairyGirl"));
			// Replaced on every call; index 1 is the rest area and index 3 the sakura room.
			rooms = new[] { stairs, rest, pond, sakura };
			return pond;
		}
		public static Component[] rooms;

		public static void Tutorial()
		{
			var go = Make.Obj("Tutorial", UIScene.manager.transform);
			// Body starts inactive with its collider off, and the tutorial component receives
			// both.
			var body = Make.Obj("Body", go.transform, active: false);
			var coll = Make.Box(body);
			coll.enabled = false;
			tutorial = Make.Add<UISt05Tutorial>(go, "body", body, "coll", coll);
		}

		public static void SakuraInput()
		{
			var go = Make.Obj("SakuraInput", UIScene.manager.transform);
			input = go.AddComponent<UIInput>();
			// The input component sits on the root object, and the hidden Body child is passed as
			// body.
			sakurainput = Make.Add<UISakuraInput>(go, "body", Make.Obj("Body", go.transform, active: false), "input", input);
		}

		public static void Stage05()
		{
			var stage = StageScene.Base<Stage05>();
			var pond = Shrine("大階段");
			// Two red targets, both in the rest area and both calling OnRedColor; the gold one is
			// on the pond.
			var reds = new List<BgObjEvent> { Obj(rooms[1], "赤1", -1.5f, 0, Make.Call(stage, "OnRedColor")), Obj(rooms[1], "赤2", 1.5f, 0, Make.Call(stage, "OnRedColor")) };
			var gold = Obj(pond, "金", -1.5f, 0, Make.Call(stage, "OnGoldColor"));
			StageScene.UpView("財布", "青色", Make.Call(stage, "OnBlueColor"));
			// The Item is empty, and colorobj carries the red list and the gold object.
			Make.Fill(stage, "item", new Stage05.Item(), "colorobj", new Stage05.ColorObj { reds = reds, gold = gold });
		}

		static Animator Butterfly(Component room, string name, float x, int index, bool active)
		{
			// Every butterfly sits at y=-1.5. A negative index gives no down event; otherwise a
			// tap calls the manager's OnButterfly with that index.
			var evt = Obj(room, name, x, -1.5f, index < 0 ? null : Make.Call(StageScene.manager, "OnButterfly", index), active);
			return evt.gameObject.AddComponent<Animator>();
		}

		public static void Stage06()
		{
			var stage = StageScene.Base<Stage06>();
			var pond = Shrine("一本桜");
			var item = new Stage06.Item
			{
				hahens = new List<BgObjEvent> { Obj(pond, "破片1", -2f, 0, Make.Call(stage, "OnGetHahen")), Obj(pond, "破片2", -2f, 1f, Make.Call(stage, "OnGetHahen")) },
				tsuta = Obj(pond, "ツタ", -1f, 0, Make.Call(stage, "OnGetTsuta")),
				kago = Obj(pond, "カゴ", 0, 0, Make.Call(stage, "OnGetKago")),
				bo = Obj(pond, "棒", 1f, 0, Make.Call(stage, "OnGetBou")),
			};
			butterfly = new Stage06.Butterfly
			{
				bg5 = Butterfly(rooms[3], "蝶5", 1.5f, -1, true),
				bg4 = Butterfly(pond, "蝶4", -2f, 1, false),
				bg1s = new List<Animator> { Butterfly(pond, "蝶1", -0.5f, 2, false) },
				bg3s = new List<Animator> { Butterfly(pond, "蝶3", 1f, 3, false) },
			};
			// The grove entrance starts inactive.
			var entrance = Obj(pond, "雑木林入口", 2f, 1f, Make.Call(StageScene.behavior, "OnBgZoukibayashi"), false);
			StageScene.Room("雑木林", "雑木林", "雑木林");
			foreach (var view in new[] { "破片", "カゴ", "棒", "虫網" }) StageScene.UpView(view);
			// The vine view and the stick-and-basket view both have a 合成 part that calls
			// OnBouAndKagoToTsuta.
			StageScene.UpView("ツタ", "合成", Make.Call(stage, "OnBouAndKagoToTsuta"));
			StageScene.UpView("棒とカゴ", "合成", Make.Call(stage, "OnBouAndKagoToTsuta"));
			Make.Fill(stage, "item", item, "butterfly", butterfly, "zoukibayashi", entrance);
		}

		public static void Stage07()
		{
			var stage = StageScene.Base<Stage07>();
			var grove = StageScene.Room("雑木林", "雑木林", "雑木林");
			var pond = Shrine("一本桜");
			// Three grove trees at y=3 with no down event; only the first one starts active.
			zoukis = Enumerable.Range(0, 3).Select(i => Obj(grove, "雑木" + i, 0, 3f, null, i == 0)).ToList();
			// Four holes, all hidden at first. Only hole 0 takes taps, and holes 1 to 3 move back
			// to z=0.1 on the next line.
			holes = Enumerable.Range(0, 4).Select(i => Obj(grove, "穴" + i, 0, 0, i == 0 ? Make.Call(stage, "OnHole") : null, false)).ToList();
			foreach (var hole in holes.Skip(1)) hole.transform.localPosition = new Vector3(0, 0, 0.1f);
			var box = Obj(grove, "宝箱", 1.5f, 0, Make.Call(stage, "OnGetTakarabako"), false);
			var entrance = Obj(pond, "雑木林入口", 2f, 1f, Make.Call(StageScene.behavior, "OnBgZoukibayashi"));
			// The grove arrow button goes under the manager at UIScene.X, y=-3.
			zoukibutton = Make.Obj("雑木林の矢印", StageScene.manager.transform, UIScene.X, -3f);
			var bg4 = Make.Add<TweenAlpha>(Make.Obj("桜4", pond.transform), "from", 0f, "to", 1f);
			bg4.gameObject.AddComponent<SpriteRenderer>();
			bg4.enabled = false;
			// The 桜5 renderer in the sakura room starts disabled, like the 桜4 tween on the pond.
			var bg5 = Make.Obj("桜5", rooms[3].transform).AddComponent<SpriteRenderer>();
			bg5.enabled = false;
			var view = StageScene.UpView("宝箱", "蓋閉", Make.Call(stage, "OnTakarabakoOpen"), "蓋開", null,
				"01", Make.Call(stage, "OnTakaramono01"), "02", Make.Call(stage, "OnTakaramono02"), "03", Make.Call(stage, "OnTakaramono03"),
				"04", Make.Call(stage, "OnTakaramono04"), "05", Make.Call(stage, "OnTakaramono05"));
			// The open lid starts hidden, so only 蓋閉 shows at first.
			view.transform.Find("蓋開").gameObject.SetActive(false);
			foreach (Transform t in view.transform)
			{
				// Only children whose names start with 0, the treasures, get the tweens: a rise of
				// one unit and a fade from 1 to 0, each over half a second.
				if (!t.name.StartsWith("0")) continue;
				Make.Add<TweenPosition>(t.gameObject, "from", t.localPosition, "to", t.localPosition + new Vector3(0, 1f, 0), "duration", 0.5f);
				Make.Add<TweenAlpha>(t.gameObject, "from", 1f, "to", 0f, "duration", 0.5f);
			}
			Make.Fill(stage, "item", new Stage07.Item { takarabako = box }, "zoukis", zoukis, "zouki_button", zoukibutton,
				"holes", holes, "zoukibayashi", entrance, "bg4_sakura", bg4, "bg5_sakura", bg5);
		}

		public static void Stage00()
		{
			objs.Clear();
			var stage = StageScene.Base<GameStage00>();
			var room = StageScene.Room("部屋", "部屋", "部屋");
			StageScene.Room("ステージクリア", "ステージクリア", "ステージクリア");
			// A tap on the door calls EscapeDoorOpen(true). The exit shares the door's position
			// but starts inactive.
			var doorevt = Obj(room, "扉", -1.5f, 1f, Make.Call(stage, "EscapeDoorOpen", true));
			dooranima = doorevt.gameObject.AddComponent<Animator>();
			var exit = Obj(room, "出口", -1.5f, 1f, null, false);
			door = Make.Add<EscapeDoor>(doorevt.gameObject, "anima", dooranima, "coll2d", doorevt.GetColl2D, "clearcoll2d", exit.gameObject);
			// The exit's down event is set only now, because it targets the door created just
			// above.
			exit.downevent = Make.Call(door, "ClearTransition");
		}
	}
}
