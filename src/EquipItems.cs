using UnityEngine;

/// <summary>
/// Simple script that, when added, equips the specified items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// ID's of the items you want to equip immediately.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Destroys only this component. A null or empty ID list equips nothing.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Get the inventory component on this GameObject
			InvEquipment inv = GetComponent<InvEquipment>();

			// If there is no inventory component, add one
			if (inv == null) inv = gameObject.AddComponent<InvEquipment>();

			// Maximum quality value
			int maxQ = 12;

			// Add one of each of the items
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int baseItemID = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(baseItemID);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(baseItemID, bi);
					// The int overload excludes maxQ, so quality ranges from 0 to 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQ);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					inv.Equip(item);
				}
				else
				{
					// An unknown ID is logged and skipped, and the remaining items are still
					// equipped.
					Debug.LogWarning("Can't resolve the item ID of " + baseItemID);
				}
			}
		}

		// Done -- delete this script
		Destroy(this);
	}
}
