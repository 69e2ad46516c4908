// The parts every stage scene carries, as the host builds them: the game manager with the stage
// and StageBehavior, the cameras (background at x 0, close-ups at x 50), the rooms, the close-up
// prefabs, the item bar, the tap input and the sounds. Rooms' objects are BgObjEvents whose taps
// call the stage the way the scene's EventDelegates are stored.
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;
using UnityEngine;

namespace Example
{
	public static class StageScene
	{
		public const float UpX = 50f;
		public static readonly string[] Sounds =
		{
			"btn", "btn_move", "get", "item_up", "close", "up", "clear", "coin", "gara", "paka",
			"lock_btn", "lock_open", "gasa", "steps", "zaku", "Key_btn", "bgm", "start"
		};

		public static BaseGameManager manager;
		public static StageBehavior behavior;
		public static BgCamera bgcamera;
		public static UpCamera upcamera;
		public static BgObjManager bgobj;
		public static UpScreenManager upscreen;
		public static ItemManager items;
		public static List<UISprite> slots;
		public static InputEventTrigger input;

		public static T Base<T>() where T : BaseGameManager
		{
			HomeScene.Ads();
			Make.Audio(Sounds);
			var root = Make.Obj("GameManager");
			var stage = root.AddComponent<T>();
			manager = stage;
			behavior = root.AddComponent<StageBehavior>();
			var t = root.transform;

			var cameras = Make.Obj("CameraController", t);
			cameras.AddComponent<CameraController>();
			bgcamera = Make.Camera<BgCamera>("BgCamera", cameras.transform, 0, true);
			upcamera = Make.Camera<UpCamera>("UpCamera", cameras.transform, UpX);

			var bg = Make.Obj("BgObjManager", t);
			var frame = Make.Obj("UpFrame", bg.transform, active: false).AddComponent<BgObjEvent>();
			bgobj = Make.Add<BgObjManager>(bg, "upframe", frame);

			upscreen = Make.Obj("UpScreenManager", t, UpX).AddComponent<UpScreenManager>();

			var itembar = Make.Obj("ItemManager", t, UIScene.X, -5.3f);
			slots = new List<UISprite>();
			var itemslots = new List<ItemManager.ItemSlot>();
			for (int i = 0; i < 6; i++)
			{
				var slot = Make.Obj("Slot" + i, itembar.transform, -2f + i * 0.8f, 0);
				slot.layer = Make.UILayer;
				var icon = Make.Sprite("Icon", slot.transform);
				slots.Add(icon);
				itemslots.Add(new ItemManager.ItemSlot
				{
					icon = icon,
					frame = Make.Obj("Frame", slot.transform, active: false),
					coll = Make.Box(slot, 0.6f, 0.6f),
				});
			}
			items = Make.Add<ItemManager>(itembar, "slots", itemslots);

			var tapprefab = Host.Prefab("TapEffect");
			tapprefab.AddComponent<ParticleSystem>();
			tapprefab.AddComponent<ParticleBuffer>();
			input = Make.Add<InputEventTrigger>(Make.Obj("InputEventTrigger", t),
				"bgobjlayers", (LayerMask)(1 << LayerMask.NameToLayer("BgObj")),
				"upobjlayers", (LayerMask)(1 << LayerMask.NameToLayer("UpObj")),
				"tapeffectactive", InputEventTrigger.TapEffectActive.ON,
				"tapeffecttiming", InputEventTrigger.TapEffectTiming.Down,
				"tapprefab", tapprefab);
			return stage;
		}

		/// <summary>A room (or, in the location "アップ", a background close-up drawn nearer the camera).</summary>
		public static BgObjGroup Room(string location, string tag, string name)
		{
			var go = Make.Obj(name, bgobj.transform);
			if (location == "アップ") go.transform.localPosition = new Vector3(0, 0, -1);
			return Make.Add<BgObjGroup>(go, "_location", location, "_tag", tag);
		}

		/// <summary>A tappable object in a room; a tap runs its down event.</summary>
		public static BgObjEvent Event(Component room, string name, float x, float y, List<EventDelegate> down, bool active = true)
		{
			var go = Make.Obj(name, room.transform, x, y, active);
			go.AddComponent<SpriteRenderer>();
			Make.Box(go);
			var evt = Make.Add<BgObjEvent>(go, "eventtag", name);
			if (down != null) evt.downevent = down;
			return evt;
		}

		/// <summary>A close-up prefab: pairs of an object's tag and its down event (null for none).</summary>
		public static UpObj UpView(string tag, params object[] events)
		{
			var body = Host.Prefab(tag);
			var upobj = body.AddComponent<UpObj>();
			upobj.upobjtag = tag;
			upobj.upobjtype = UpObj.UpObjType.Item;
			var prefab = new UpScreenManager.PrefabObj { upobjtag = tag, body = body };
			for (int i = 0; i + 1 < events.Length; i += 2)
			{
				var evtag = (string)events[i];
				var go = Make.Obj(evtag, body.transform, i * 0.35f - 2.1f, 0);
				go.AddComponent<SpriteRenderer>();
				Make.Box(go, 0.6f, 0.6f);
				Make.Add<UpObjEvent>(go, "eventtag", evtag);
				var objevent = new UpScreenManager.PrefabObj.ObjEvent { objeventtag = evtag };
				if (events[i + 1] != null) objevent.downevent = (List<EventDelegate>)events[i + 1];
				prefab.objevents.Add(objevent);
			}
			upscreen.prefabs.Add(prefab);
			return upobj;
		}

		public static ToolBoxLock ToolBoxLock(params ToolBoxLockButton[] buttons)
		{
			return Make.Add<ToolBoxLock>(Make.Obj("ToolBoxLock", manager.transform), "buttons", new List<ToolBoxLockButton>(buttons));
		}
	}
}
