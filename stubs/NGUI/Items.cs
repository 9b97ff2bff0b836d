// Replacement for the classes that NGUI's item example scripts (EquipItems, EquipRandomItem,
// InvAttachmentPoint, UIEquipmentSlot, UIStorageSlot) build on: items, their database, the
// equipment that shows them at its attachment points, and the slots that items are clicked between.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Head, Body, Feet }

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	/// <summary>The prefab shown on the character.</summary>
	public GameObject attachment;
}

public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	int mBaseItemID;
	InvBaseItem mBaseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		mBaseItemID = id;
		mBaseItem = baseItem;
	}

	public InvBaseItem baseItem { get { return mBaseItem; } }
	public string name { get { return quality + " " + mBaseItem.name + " (level " + itemLevel + ")"; } }
}

public class InvDatabase : MonoBehaviour
{
	/// <summary>The enabled databases.</summary>
	public static List<InvDatabase> list = new List<InvDatabase>();
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>The base item with that id, or null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list) {
			InvBaseItem item = db.items.Find(i => i.id == id);
			if (item != null) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>The item in each slot, in the order of InvBaseItem.Slot.</summary>
	public InvGameItem[] equippedItems { get { return mItems; } }

	public InvGameItem Equip(InvGameItem item) { return Replace(item.baseItem.slot, item); }

	/// <summary>Puts the item into the slot and gives back what was there; an item of another slot is given back.</summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && item.baseItem.slot != slot) return item;
		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;
		foreach (InvAttachmentPoint point in GetComponentsInChildren<InvAttachmentPoint>())
			if (point.slot == slot) point.Attach(item != null ? item.baseItem.attachment : null);
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot) { return mItems[(int)slot]; }
}

public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>The item that the pointer carries.</summary>
	protected static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	/// <summary>Swaps the carried item with the slot's.</summary>
	void OnClick()
	{
		mDraggedItem = Replace(mDraggedItem);
		Debug.Log("carried: " + (mDraggedItem != null ? mDraggedItem.name : "nothing"));
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items
	{
		get {
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot) { return slot < items.Count ? mItems[slot] : null; }

	/// <summary>Puts the item there and gives back what was there.</summary>
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot >= items.Count) return item;
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}
