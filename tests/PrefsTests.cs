using Xunit;

public class PrefsTests : GameTest
{
	[Fact]
	public void SavedDataComesBackFromItsFileInANewRun()
	{
		MyPrefs.data.items[4] = 3;
		MyPrefs.data.prefsInfo[47, 2].isGetStar3 = true;
		MyPrefs.data.money = 1234;
		MyPrefs.data.playSE = false;
		MyPrefs.data.cameraZoom = 1000f;
		MyPrefs.data.Save();

		MyPrefs p = Saved();
		Assert.Equal(3, p.items[4]);
		Assert.True(p.prefsInfo[47, 2].isGetStar3);
		Assert.False(p.prefsInfo[47, 1].isGetStar3);
		Assert.Equal(1234, p.money);
		Assert.False(p.playSE);
		Assert.Equal(1000f, p.cameraZoom);
	}
}
