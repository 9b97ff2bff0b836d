using UnityEngine;

/// <summary>
/// Example script that equips a random item every time the object is clicked on.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// Does nothing without equipment or when the first database has no items.
		if (equipment == null) return;
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		int allQualities = 12;
		int index = Random.Range(0, list.Count);
		var baseItem = list[index];
		// The list index is passed as the item id.
		InvGameItem gi = new InvGameItem(index, baseItem);
		gi.quality = (InvGameItem.Quality)Random.Range(0, allQualities);
		gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(gi);
	}
}
