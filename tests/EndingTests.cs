/*
 * Drives the ending scenes, the main-scene panel scaling and the item-equipping component through
 * the GameTest helpers. Each check reads found objects, the engine log or the current scene name.
 * The equipping test builds its objects by hand and steps one frame instead of starting a scene.
 */
using UnityEngine;
using Xunit;

public class EndingTests : GameTest
{
	[Fact]
	public void EndingSwapsItsLabelsAndGoesBackToTheMap()
	{
		Player();
		Start("Ending2");
		Assert.True(Played("bgmEnding"));
		Assert.True(Shown("Label1") && !Shown("Label2"));
		// The two labels take turns: each six seconds of game time the shown one is swapped for
		// the other, and twelve seconds bring back the first.
		Run("wait 6");
		Assert.True(Shown("Label2") && !Shown("Label1"));
		Run("wait 6");
		Assert.True(Shown("Label1") && !Shown("Label2"));
		Run("send Ending backToMain");
		Assert.Equal("Main", Engine.sceneName);
	}

	[Fact]
	public void BackButtonGoesBackToTheMap()
	{
		Player();
		Start("Ending1");
		Run("send BackBtn backToMain");
		Assert.Equal("Main", Engine.sceneName);
	}

	[Fact]
	public void PanelKeepsTheDesignWidthOnAnyScreen()
	{
		Player();
		Engine.SetScreen(1024, 768, 132);
		try
		{
			Start("Main");
			// The expected scale is the screen width over the 1136-pixel design width stretched to
			// the new height: 1136 × 768 / 640 = 1363.2, so 1024 / 1363.2 ≈ 0.7512, compared to
			// four decimal places.
			Assert.Equal(1024f / (1136f * 768f / 640f), GameObject.Find("Panel").transform.localScale.x, 4);
		}
		finally { Engine.SetScreen(1136, 640, 326); }
	}

	[Fact]
	public void EquipItemsEquipsKnownItemsAndRemovesItself()
	{
		GameObject db = new GameObject("Database");
		db.AddComponent<InvDatabase>().items.Add(new InvBaseItem { id16 = 7, name = "sword", minItemLevel = 3, maxItemLevel = 5 });
		GameObject hero = new GameObject("Hero");
		// ID 9 has no entry in the database, so only item 7 is equipped, with a level drawn from
		// its 3 to 5 range, and a warning is logged.
		hero.AddComponent<EquipItems>().itemIDs = new[] { 9, 7 };
		Engine.Step();
		InvEquipment inv = hero.GetComponent<InvEquipment>();
		Assert.Single(inv.equipped);
		Assert.InRange(inv.equipped[0].itemLevel, 3, 5);
		Assert.Contains("[warning] Can't resolve the item ID of 9", Engine.log);
		Assert.Null(hero.GetComponent<EquipItems>());
	}
}
