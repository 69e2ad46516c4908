using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>An item held: its slot sprite's name and the tag of its close-up (also its Session flag).</summary>
public class ItemInfo
{
	public string Sprite { get; private set; }
	public string UpObjTag { get; private set; }

	public ItemInfo(string sprite, string upobjtag)
	{
		Sprite = sprite;
		UpObjTag = upobjtag;
	}
}

/// <summary>
/// The item bar. Getting an item fills the first free slot and sets the Session flag named by its
/// tag; using it empties the slot and clears the flag. Tapping a slot shows the item's close-up.
/// </summary>
public class ItemManager : MonoBehaviour
{
	[Serializable]
	public class ItemSlot
	{
		public UISprite icon;
		public GameObject frame;
		public Collider2D coll;
	}

	[SerializeField]
	private List<ItemSlot> slots = new List<ItemSlot>();

	private List<ItemInfo> items = new List<ItemInfo>();
	private BaseGameManager manager;
	private Action<string> itemupevent;
	private bool iscoll = true;

	public void Init(BaseGameManager _manager, Action<string> callback)
	{
		manager = _manager;
		itemupevent = callback;
		SlotUpdate();
		AllItemDisableFrame();
	}

	public void ItemGet(string sprite, string upobjtag, bool issound = true)
	{
		ItemGet(new ItemInfo(sprite, upobjtag), issound);
	}

	public void ItemGet(ItemInfo iteminfo, bool issound)
	{
		if (issound) AudioController.Play("get");
		if (items.Count < slots.Count) items.Add(iteminfo);
		Session.SetBool(iteminfo.UpObjTag, true);
		SlotUpdate();
	}

	public void ItemUsed(params string[] upobjtags)
	{
		foreach (var upobjtag in upobjtags)
		{
			items.RemoveAll(item => item.UpObjTag == upobjtag);
			Session.SetBool(upobjtag, false);
		}
		AllItemDisableFrame();
		SlotUpdate();
	}

	/// <summary>A slot tapped: the item's close-up, the slot framed, and the stage told.</summary>
	public void OnItemTap(int index)
	{
		if (!iscoll || index >= items.Count) return;
		var upobjtag = items[index].UpObjTag;
		AllItemDisableFrame();
		manager.GetUpScreen.Show(upobjtag);
		if (slots[index].frame != null) slots[index].frame.SetActive(true);
		if (itemupevent != null) itemupevent(upobjtag);
	}

	public void IsItemColl(bool isactive)
	{
		iscoll = isactive;
		foreach (var slot in slots)
		{
			if (slot.coll != null) slot.coll.enabled = isactive;
		}
	}

	public void AllItemDisableFrame()
	{
		foreach (var slot in slots)
		{
			if (slot.frame != null) slot.frame.SetActive(false);
		}
	}

	private void SlotUpdate()
	{
		for (int i = 0; i < slots.Count; i++)
		{
			bool isitem = i < items.Count;
			slots[i].icon.spriteName = isitem ? items[i].Sprite : string.Empty;
			slots[i].icon.gameObject.SetActive(isitem);
		}
	}
}
