/*
 * Checks the Inventory scene: what the Character wears once the scene loads, what each RandomItem
 * click adds, and how clicks move items between equipment slots and storage slots. Equipment looks
 * up the Character's InvEquipment again on each use. Model gives the name of the single child
 * under an attach point, or the child count when it has none or several.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests
{
	static InvEquipment Equipment { get { return Game.Get<InvEquipment>("Character"); } }

	static string Model(string point)
	{
		Transform t = GameObject.Find(point).transform;
		return t.childCount == 1 ? t.GetChild(0).name : t.childCount.ToString();
	}

	[Fact]
	public void ItemsAreEquippedAtStartAndAtEachClickWithTheirModels()
	{
		Game game = new Game();
		// The load logs a warning for item ID 99. Do still passes, because it fails only on
		// printed "error:" lines.
		Assert.Contains("warning: Can't resolve the item ID of 99", game.Do("load Inventory", "wait 0.1"));
		Assert.Equal("Shield", Equipment.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
		Assert.Equal("Helmet", Equipment.GetItem(InvBaseItem.Slot.Head).baseItem.name);
		Assert.Null(Equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal("Helmet model(Clone)", Model("HeadPoint"));
		Assert.Equal("0", Model("WeaponPoint"));
		Assert.Null(GameObject.Find("Character").GetComponent<EquipItems>());

		// Each click must add exactly one new equipped item, or Single throws. Its level must lie
		// within its base item's range, and its model must sit under the point named after its
		// slot (slot Head gives HeadPoint).
		for (int i = 0; i < 6; i++) {
			InvGameItem[] before = Equipment.equippedItems.ToArray();
			game.Do("click RandomItem");
			InvGameItem item = Equipment.equippedItems.Except(before).Single();
			Assert.InRange(item.itemLevel, item.baseItem.minItemLevel, item.baseItem.maxItemLevel);
			Assert.Equal(item.baseItem.name + " model(Clone)", Model(item.baseItem.slot + "Point"));
		}
	}

	[Fact]
	public void ClicksCarryItemsBetweenEquipmentAndStorageSlots()
	{
		Game game = new Game();
		game.Do("load Inventory", "wait 0.1");
		UIItemStorage storage = Game.Get<UIItemStorage>("Storage");
		InvGameItem shield = Equipment.GetItem(InvBaseItem.Slot.Shield);

		// Clicking a filled equipment slot takes the item off, which empties the slot and its
		// point. The next click on StorageSlot2 puts the shield there.
		game.Do("click ShieldSlot");
		Assert.Null(Equipment.GetItem(InvBaseItem.Slot.Shield));
		Assert.Equal("0", Model("ShieldPoint"));
		game.Do("click StorageSlot2");
		Assert.Same(shield, storage.GetItem(2));

		// Clicking HeadSlot while holding the shield leaves the helmet in place. The shield stays
		// held until StorageSlot3 takes it, which leaves slot 2 empty.
		game.Do("click StorageSlot2", "click HeadSlot");
		Assert.Equal("Helmet", Equipment.GetItem(InvBaseItem.Slot.Head).baseItem.name);
		game.Do("click StorageSlot3");
		Assert.Same(shield, storage.GetItem(3));
		Assert.Null(storage.GetItem(2));

		// Putting the held helmet into StorageSlot3 picks up the shield that was there, so the
		// ShieldSlot click then equips it with its model. The last two clicks swap the helmet back
		// onto HeadSlot.
		game.Do("click HeadSlot", "click StorageSlot3");
		Assert.Equal("Helmet", storage.GetItem(3).baseItem.name);
		game.Do("click ShieldSlot");
		Assert.Same(shield, Equipment.GetItem(InvBaseItem.Slot.Shield));
		Assert.Equal("Shield model(Clone)", Model("ShieldPoint"));
		game.Do("click StorageSlot3", "click HeadSlot");
		Assert.Equal("Helmet model(Clone)", Model("HeadPoint"));
	}
}
