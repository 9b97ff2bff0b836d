/*
 * Equips each resolvable item ID from itemIDs on start, giving each a random quality and level and
 * adding an InvEquipment component if none exists, then removes itself so it runs only once.
 */
using UnityEngine;

/// <summary>
/// Example script that automatically equips the specified items on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int allQualities = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				var item = InvDatabase.FindByID(id);

				if (item != null)
				{
					InvGameItem gi = new InvGameItem(id, item);
					// Random.Range with int arguments excludes the upper bound, so the cast
					// quality runs from 0 through 11.
					gi.quality = (InvGameItem.Quality)Random.Range(0, allQualities);
					gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
