/*
 * Holds one instance of a prefab as a child with an identity local transform; Attach rebuilds it
 * only when the prefab changes, destroying the old child, and returns the current child.
 */
using UnityEngine;

/// <summary>
/// Attachment point for equippable items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		if (mPrefab != prefab)
		{
			mPrefab = prefab;
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
