using UnityEngine;

/// <summary>
/// Version of the item slot that can be associated with the UIItemStorage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Reports no item while storage is unset.
	/// </summary>
	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no storage, the offered item is returned unchanged to the caller.
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
