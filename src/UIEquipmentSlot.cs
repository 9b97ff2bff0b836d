using UnityEngine;

/// <summary>
/// Slot meant for use in equipment windows. It displays the item on the equipped model as well as maintains all of the stats.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Reports no item while equipment is unset.
	/// </summary>
	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, the offered item is handed back, so the caller keeps it.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
