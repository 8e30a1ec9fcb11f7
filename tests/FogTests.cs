using System.ComponentModel;
using System.Linq;
using FOG2.Constants;
using FOG2.Enums;
using UnityEngine;
using Xunit;

public class FogTests : GameTest
{
	/// <summary>
	/// Every caller gets the shared FOG.API instance back, already initialised against a fresh
	/// server; an Initialise that answers false fails the test here.
	/// </summary>
	FOG Fog(string source = "")
	{
		StartServer(source);
		Assert.True(Call<bool>(done => FOG.API.Initialise("app", "key", "bike", ok => done(ok))));
		return FOG.API;
	}

	[Fact]
	public void InitialiseGetsAKeyAndTheUserFromTheSourceValue()
	{
		// The query part of the source value names the user, so userId=2 gives user 2, and
		// initialising logs that an encryption key arrived.
		Assert.Equal(2, Fog("topScreen.php?userId=2&token=RAND").user.userId);
		Assert.Contains("Encryption key received (1)", log.ToString());
	}

	[Fact]
	public void LoginIsKeptForTheNextStartUntilLogout()
	{
		FOG fog = Fog();
		// The wrong password answers false before the right one answers true. Clearing fog.user
		// and initialising again must then restore user 1 from what Login kept, since the source
		// value is empty.
		Assert.False(Call<bool>(done => fog.Login("rider", "wrong", ok => done(ok))));
		Assert.True(Call<bool>(done => fog.Login("rider", "secret", ok => done(ok))));
		fog.user = new FOGUser();
		Assert.True(Call<bool>(done => fog.Initialise("app", "key", "bike", ok => done(ok))));
		Assert.Equal(1, fog.user.userId);

		// After Logout the same Initialise finds nothing kept and leaves userId at 0, until a new
		// Login as another rider sets 2.
		fog.Logout();
		Assert.True(Call<bool>(done => fog.Initialise("app", "key", "bike", ok => done(ok))));
		Assert.Equal(0, fog.user.userId);
		Assert.True(Call<bool>(done => fog.Login("stunt", "wheelie", ok => done(ok))));
		Assert.Equal(2, fog.user.userId);
	}

	[Fact]
	public void UserProfileAvatarAndFollows()
	{
		FOG fog = Fog();
		FOGUser user = Call<FOGUser>(done => fog.GetUser(2, u => done(u)));
		// Assert.Equal on object arrays compares boxed values with Equals, so the types matter:
		// userId is compared as the double 2.0, while xp and coins are ints.
		Assert.Equal(new object[] { 2.0, "stunt", 250, "CN", 5 }, new object[] { user.userId, user.userName, user.xp, user.country, user.coins });
		// An id the server does not know answers null rather than an empty user, and the following
		// list for it is null too.
		Assert.Null(Call<FOGUser>(done => fog.GetUser(9, u => done(u))));
		Texture2D avatar = Call<Texture2D>(done => fog.GetAvatar(2, t => done(t)));
		Assert.Equal(new[] { 100, 100 }, new[] { avatar.width, avatar.height });
		Assert.Equal(new[] { 1, 3 }, Call<int[]>(done => fog.GetUserFollowing(2, ids => done(ids))));
		Assert.Equal(new[] { 2 }, Call<int[]>(done => fog.GetUserFollowed(1, ids => done(ids))));
		Assert.Null(Call<int[]>(done => fog.GetUserFollowing(9, ids => done(ids))));
	}

	[Fact]
	public void ScoresMakeALeaderboardHighestFirst()
	{
		// A source value that is only a query is enough to pick user 1; setting fog.user.userId by
		// hand then submits the second score as user 2 without another login.
		FOG fog = Fog("?userId=1");
		Assert.True(Call<bool>(done => fog.SubmitScore(120.5, ok => done(ok))));
		fog.user.userId = 2;
		Assert.True(Call<bool>(done => fog.SubmitScore(300, ok => done(ok))));
		FOGScore[] scores = Call<FOGScore[]>(done => fog.GetScores(s => done(s)));
		Assert.Equal(new[] { "stunt", "rider" }, scores.Select(s => s.userName));
		// Scores come back highest first, 300 then 120.5, with rank as a double counting from 1;
		// GetUserScore then reports the current user's 300.
		Assert.Equal(new[] { 300, 120.5 }, scores.Select(s => s.score));
		Assert.Equal(new[] { 1.0, 2.0 }, scores.Select(s => s.rank));
		Assert.Equal(300, Call<double>(done => fog.GetUserScore(s => done(s))));
	}

	[Fact]
	public void XpAndEventsAreRecorded()
	{
		FOG fog = Fog("?userId=1");
		// GiveXP adds to the stored xp: user 1 reads back 15 after 5 more, so it starts this test
		// at 10.
		Assert.True(Call<bool>(done => fog.GiveXP(5, ok => done(ok))));
		Assert.Equal(15, Call<FOGUser>(done => fog.GetUser(1, u => done(u))).xp);
		Assert.True(Call<bool>(done => fog.FireEvent(7, ok => done(ok))));
	}

	[Fact]
	public void CallsWithoutAUserAreRefused()
	{
		// With an empty source no user is signed in, so every write answers false and the user
		// score answers 0.
		FOG fog = Fog();
		Assert.False(Call<bool>(done => fog.SubmitScore(10, ok => done(ok))));
		Assert.False(Call<bool>(done => fog.FireEvent(7, ok => done(ok))));
		Assert.False(Call<bool>(done => fog.GiveXP(5, ok => done(ok))));
		Assert.Equal(0, Call<double>(done => fog.GetUserScore(s => done(s))));
	}

	[Fact]
	public void StorageSavedIsLoadedBack()
	{
		FOG fog = Fog("?userId=1");
		// A user with nothing saved gets a JSONObject of type NULL, not null; after saving, print
		// gives compact JSON with the float written as 12.5.
		Assert.Equal(JSONObject.Type.NULL, Call<JSONObject>(done => fog.LoadStorage(j => done(j))).type);
		JSONObject data = new JSONObject();
		data.SetField("level1_Time", new JSONObject(12.5f));
		Assert.True(Call<bool>(done => fog.SaveStorage(data, ok => done(ok))));
		Assert.Equal("{\"level1_Time\":12.5}", Call<JSONObject>(done => fog.LoadStorage(j => done(j))).print());
	}

	[Fact]
	public void CoinsGivenCanBeSpentButNotOverspent()
	{
		// User 3 starts with no coins, so spending one fails. GiveCoins also updates
		// fog.user.coins locally. Spending exactly the 10 given succeeds, and one more fails.
		FOG fog = Fog("?userId=3");
		Assert.False(Call<bool>(done => fog.UseCoins(1, ok => done(ok))));
		Assert.True(Call<bool>(done => fog.GiveCoins(10, ok => done(ok))));
		Assert.Equal(10, fog.user.coins);
		Assert.True(Call<bool>(done => fog.UseCoins(10, ok => done(ok))));
		Assert.False(Call<bool>(done => fog.UseCoins(1, ok => done(ok))));
	}

	[Fact]
	public void PortalLinksCarryTheUtmFieldsAndTheLanguageDomain()
	{
		// No server is needed, because the links only reach Application.OpenURL, which is read
		// back from the captured log. utm_source is the host part of Application.dataPath.
		// utm_campaign is gameId until setGameName replaces it. SetLanguage switches to the
		// language path.
		Application.dataPath = "http://games.example.org/bike/";
		FOG fog = FOG.API;
		fog.gameId = "bike";
		fog.GoToURL();
		fog.SetLanguage("de");
		fog.setGameName("bike-levels");
		fog.GoToURL();
		fog.GoToExternalURL("http://example.org/");
		// The log is split on newline only, so Trim removes any carriage return left before
		// comparing.
		Assert.Equal(new[] {
			"OpenURL http://www.freeonlinegames.com?utm_source=games.example.org&utm_medium=unity-game&utm_campaign=bike",
			"OpenURL http://www.fog.com/de?utm_source=games.example.org&utm_medium=unity-game&utm_campaign=bike-levels",
			"OpenURL http://example.org/" }, log.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
	}

	[Fact]
	public void FileExtensionDescriptionsMatchTheConstants()
	{
		// Reads each FileExtension member's DescriptionAttribute by reflection. Default's
		// description is the literal text, the other two must equal the constants, and the numeric
		// values must run 0, 1, 2.
		string[] descriptions = new[] { FileExtension.Default, FileExtension.Xml, FileExtension.Json }
			.Select(e => ((DescriptionAttribute)typeof(FileExtension).GetField(e.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description).ToArray();
		Assert.Equal(new[] { "Default", FileExtensionConstant.XML_FORMAT, FileExtensionConstant.JSON_FORMAT }, descriptions);
		Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)FileExtension.Default, (int)FileExtension.Xml, (int)FileExtension.Json });
	}
}
