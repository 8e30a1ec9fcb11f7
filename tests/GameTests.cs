using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	public GameTests()
	{
		Language.SwitchLanguage("EN");
	}

	[Fact]
	public void TheMenuLoadsTheSavedTimesFromStorage()
	{
		// The menu reads storage when it loads, so the save has to come first; the key is checked
		// to be absent beforehand.
		StartServer("?userId=1");
		Assert.Null(InitialiseAPI.load_data["level3_Time"]);
		JSONObject saved = new JSONObject();
		saved.SetField("level3_Time", new JSONObject(42.5f));
		Assert.True(Call<bool>(done => FOG.API.Initialise("app", "key", "bike-levels", ok => FOG.API.SaveStorage(saved, s => done(s)))));
		// Load covers the switch and the menu's first frame; the two extra frames give the storage
		// request time to answer before load_level3Time is read.
		Load(0);
		Frames(2);
		Assert.Equal(42.5f, InitialiseAPI.load_level3Time);
		Assert.Equal(saved.print(), InitialiseAPI.load_data.print());
	}

	[Fact]
	public void TheTimeRunsUntilTheFinishAndACrashEndsControl()
	{
		// Time.deltaTime is a fixed 0.02 s, and Load's second frame is the level's first, so 1 +
		// 49 = 50 frames give 1.00 s, shown as 01.00.
		Load(3);
		Frames(49);
		Motorcycle_ControllerJS bike = Find<Motorcycle_ControllerJS>("Motorcycle");
		Assert.Equal(1, Motorcycle_ControllerJS.yourTime, 3);
		Assert.Equal("01.00", TimeText.text.text);
		// After the Finish touch the clock stops: ten more frames leave yourTime unchanged, and
		// the label shows it in the same 00.00 format.
		Touch("Finish");
		float time = Motorcycle_ControllerJS.yourTime;
		Frames(10);
		Assert.Equal(time, Motorcycle_ControllerJS.yourTime);
		Assert.Equal(time.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture), TimeText.text.text);
		Assert.True(BodyTriggerJS.finish);
		Assert.False(bike.doControl);

		// Reloading clears the static finish flag and restarts the clock, which reads 0.02 after
		// its first frame; a Ground touch then crashes the bike and ends control.
		Load(3);
		Assert.False(BodyTriggerJS.finish);
		Assert.Equal(0.02f, Motorcycle_ControllerJS.yourTime);
		Touch("Ground");
		Assert.True(Motorcycle_ControllerJS.crashed);
		Assert.False(Find<Motorcycle_ControllerJS>("Motorcycle").doControl);
	}

	[Fact]
	public void AFinishKeepsTheBestTimeInPlayerPrefsAndStorage()
	{
		StartServer("?userId=1");
		JSONObject saved = new JSONObject();
		// 0.05 s is shorter than any run this test plays on level 4, which takes at least ten
		// frames of 0.02 s.
		saved.SetField("level4_Time", new JSONObject(0.05f));
		Assert.True(Call<bool>(done => FOG.API.Initialise("app", "key", "bike-levels", ok => FOG.API.SaveStorage(saved, s => done(s)))));
		Load(0);
		Frames(2);
		Load(3);
		Frames(10);
		Touch("Finish");
		// The local best is kept under level3Time in PlayerPrefs, while storage uses level3_Time.
		// The first finish has no earlier best, so it is written in both places.
		float best = PlayerPrefs.GetFloat("level3Time");
		Assert.Equal(Motorcycle_ControllerJS.yourTime, best);
		Assert.Contains("Storage Updated", log.ToString());

		// The second run is twenty frames long and so slower: neither the PlayerPrefs value nor
		// the stored one may change.
		Load(3);
		Frames(20);
		Touch("Finish");
		Assert.Equal(best, PlayerPrefs.GetFloat("level3Time"));
		Assert.Equal(best, Call<JSONObject>(done => FOG.API.LoadStorage(j => done(j)))["level3_Time"].n);

		// a slower finish keeps the stored best that has no local copy
		Load(4);
		Frames(10);
		Touch("Finish");
		Assert.Equal(0.05f, Call<JSONObject>(done => FOG.API.LoadStorage(j => done(j)))["level4_Time"].n);
	}

	[Fact]
	public void TheLastLevelWritesTheTotalAndSubmitsIt()
	{
		StartServer("?userId=1");
		JSONObject saved = new JSONObject();
		saved.SetField("level1_Time", new JSONObject(5f));
		Assert.True(Call<bool>(done => FOG.API.Initialise("app", "key", "bike-levels", ok => FOG.API.SaveStorage(saved, s => done(s)))));
		// Level 1 is 5 in storage but 50 in PlayerPrefs, and levels 2 to 19 are 10 each.
		PlayerPrefs.SetFloat("level1Time", 50);
		for (int level = 2; level < 20; level++)
			PlayerPrefs.SetFloat("level" + level + "Time", 10);
		Load(0);
		Frames(2);
		Load(20);
		Frames(10);
		Touch("Finish");
		// The total takes level 1 from storage: 5 + 18 × 10 = 185, plus the time just ridden on
		// level 20. The label shows it with two decimals, and the top leaderboard score must match
		// it to two decimals.
		float total = 5 + 18 * 10 + Motorcycle_ControllerJS.yourTime;
		Assert.Equal("Total time: " + total.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s", Find<GUIText>("EndScoreText").text);
		Assert.Equal(total, Call<FOGScore[]>(done => FOG.API.GetScores(s => done(s)))[0].score, 2);
	}

	[Fact]
	public void AFinishShowsTheWinScreenAndACrashTheRestartScreen()
	{
		// A finish on an ordinary level shows the win screen, hides the level and instruction
		// labels and logs the ad hook.
		Load(3);
		Touch("Finish");
		Assert.True(inGameMenuManagerNew.win.active);
		Assert.False(LevelChange.text.enabled);
		Assert.False(InstructionChange.instructionText.enabled);
		Assert.Contains("Ads: OnLevelEnded", log.ToString());

		// Level 20's finish shows the winall screen instead of win.
		Load(20);
		Touch("Finish");
		Assert.True(inGameMenuManagerNew.winall.active);
		Assert.False(inGameMenuManagerNew.win.active);

		// A crash shows the lose screen, hides the time and leaves undo beyond GameObject.Find's
		// reach; a later Finish touch turns the lose screen off again.
		Load(4);
		Touch("Ground");
		Assert.True(inGameMenuManagerNew.lose.active);
		Assert.False(TimeText.text.enabled);
		Assert.Null(GameObject.Find("undo"));
		Touch("Finish");
		Assert.False(inGameMenuManagerNew.lose.active);
	}

	[Fact]
	public void ResultButtonsRestartGoToTheMenuOrOnWithTwentyToOne()
	{
		// Mouse positions are screen pixels with y up, on the default 1024×768 screen. The button
		// at (800, 500) goes on to level 1 after the last level, restarts level 1 after a crash
		// (clearing crashed) and goes on to level 2 after a win. (200, 500) leads to level 21.
		Load(20);
		Touch("Finish");
		MouseUp(800, 500);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(inGameMenuManagerNew.winall.active);

		Touch("Ground");
		MouseUp(800, 500);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Motorcycle_ControllerJS.crashed);

		Touch("Finish");
		MouseUp(800, 500);
		Assert.Equal(2, Application.loadedLevel);
		Touch("Finish");
		MouseUp(200, 500);
		Assert.Equal(21, Application.loadedLevel);
	}

	[Fact]
	public void WinScreenTapZonesAndTheLastLevelTexture()
	{
		// The last level's next button shows the texture named firstLevel, matching the tap that
		// leads to level 1, and the mobile controls are gone once the result screen is up.
		Load(20);
		Touch("Finish");
		Assert.Equal("firstLevel", Find<GUITexture>("nextLevel").texture.name);
		Assert.Null(GameObject.Find("MobileControlsManager"));
		// Touch positions also count from the bottom, so a Began tap at (600, 700) is near the top
		// of the screen.
		Tap(600, 700, TouchPhase.Began);
		Assert.Equal(1, Application.loadedLevel);

		Load(5);
		Touch("Finish");
		// Taps at (100, 100) and (900, 300) hit no zone, so level 5 stays loaded; a mouse press at
		// (100, 700) then acts within one frame and loads level 21.
		Tap(100, 100, TouchPhase.Began);
		Tap(900, 300, TouchPhase.Began);
		Assert.Equal(5, Application.loadedLevel);
		Input.mousePosition = new Vector3(100, 700, 0);
		Input.mouseButtonDown = true;
		Frames(1);
		Assert.Equal(21, Application.loadedLevel);
	}

	[Fact]
	public void MobileControlsAreLaidOutForTheScreenAndHandleUndoAndExit()
	{
		// On a 1280×720 screen the controls sit against the right edge; esc's offset, less the
		// (1.65, 3.3) it is shifted by, lands at half the width, 640.
		Screen.width = 1280;
		Screen.height = 720;
		Load(3);
		Assert.Equal(new Rect(1098, 18, 137, 112), Find<GUITexture>("throttle").pixelInset);
		Assert.Equal(new Rect(1098, 140, 137, 112), Find<GUITexture>("brake").pixelInset);
		Assert.Equal(new Rect(1135, 628, 89, 89), Find<GUITexture>("undo").pixelInset);
		Assert.Equal(new Rect(212, 20, 150, 150), Find<GUITexture>("right").pixelInset);
		Assert.Equal(new Vector2(640, 20), new Vector2(Find<GUIText>("esc").pixelOffset.x - 1.65f, Find<GUIText>("esc").pixelOffset.y - 3.3f));

		GameObject bike = GameObject.Find("Motorcycle");
		// (1150, 650) lies inside the undo rect, x 1135 to 1224 and y 628 to 717. Undo acts on
		// release only: the Began tap leaves the bike, and the Ended tap destroys it, so it
		// converts to false, and reloads level 3.
		Tap(1150, 650, TouchPhase.Began);
		Assert.True(bike);
		Tap(1150, 650, TouchPhase.Ended);
		Assert.False(bike);
		Assert.Equal(3, Application.loadedLevel);
		Frames(1);
		// (650, 30) is near the esc label at the bottom centre, and its release returns to level
		// 0.
		Tap(650, 30, TouchPhase.Ended);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void TheMKeyMutesAndUnmutesNoFasterThanHalfASecond()
	{
		Load(3);
		GUITexture icon = Find<GUITexture>("music");
		// Input.keys is cleared after every frame, so each Add is a one-frame press. This first
		// press comes three frames after the load and is ignored, leaving the volume at 1.
		Input.keys.Add(KeyCode.M);
		Frames(1);
		Assert.Equal(1, AudioListener.volume);
		// 30 frames of 0.02 s make 0.6 s, past the half second. The next press mutes: volume 0,
		// paused, and the icon's alpha 0.125. A press on the very next frame is ignored.
		Frames(30);
		Input.keys.Add(KeyCode.M);
		Frames(1);
		Assert.Equal(new object[] { 0f, true, 0.125f }, new object[] { AudioListener.volume, AudioListener.pause, icon.color.a });
		Input.keys.Add(KeyCode.M);
		Frames(1);
		Assert.Equal(0, AudioListener.volume);
		// Another 0.6 s later the press unmutes, restoring volume 1, unpausing and setting the
		// icon's alpha back to 0.5.
		Frames(30);
		Input.keys.Add(KeyCode.M);
		Frames(1);
		Assert.Equal(new object[] { 1f, false, 0.5f }, new object[] { AudioListener.volume, AudioListener.pause, icon.color.a });
	}

	[Fact]
	public void TheLevelLabelShowsItsNumberWithTheTranslationsOffset()
	{
		// The English label fills the level number into the translated text; its x offset is 30 +
		// 0.05 × 36 = 31.8, checked to three decimals.
		Load(7);
		Assert.Equal("Level 7", LevelChange.text.text);
		Assert.Equal(30 + 0.05f * 36, LevelChange.text.pixelOffset.x, 3);
		// The language change shows on the next load; with ZH the offset is exactly (30, 696),
		// without the English addition to x.
		Language.SwitchLanguage("ZH");
		Load(7);
		Assert.Equal("第7关", LevelChange.text.text);
		Assert.Equal(new Vector2(30, 696), LevelChange.text.pixelOffset);
	}

	[Fact]
	public void TranslateSwapsTheFontFitsAndRetranslatesOnEnable()
	{
		// A Translate built by hand runs on the first frame. With ZH, the _LEVEL_ key becomes the
		// ZH text with {X} still unfilled, and size 100 is kept inside the 300×200 box.
		Language.SwitchLanguage("ZH");
		GameObject label = new GameObject();
		GUIText text = label.AddComponent<GUIText>();
		text.text = "_LEVEL_";
		text.fontSize = 100;
		text.font = (Font)Resources.Load("Languages/Assets/EN/GameFont");
		Translate translate = label.AddComponent<Translate>();
		translate.myText = text;
		translate.width = 300;
		translate.height = 200;
		translate.retranslatable = true;
		Frames(1);
		Assert.Equal("第{X}关", text.text);
		Assert.Equal(100, text.fontSize);

		// Deactivating and reactivating calls OnEnable on the awoken Translate, and with
		// retranslatable set it translates again. English fits at size 66, with line spacing 1.2
		// and offset (3.3, 6.6).
		Language.SwitchLanguage("EN");
		label.SetActive(false);
		label.SetActive(true);
		Assert.Equal("Level {X}", text.text);
		Assert.Equal(new object[] { 66, 1.2f }, new object[] { text.fontSize, text.lineSpacing });
		Assert.Equal(new Vector2(3.3f, 6.6f), text.pixelOffset);

		// Going back to ZH restores size 100 and gives offset (0, -4), so size and offset are
		// recomputed on each retranslation rather than kept from the last one.
		Language.SwitchLanguage("ZH");
		label.SetActive(false);
		label.SetActive(true);
		Assert.Equal("第{X}关", text.text);
		Assert.Equal(100, text.fontSize);
		Assert.Equal(new Vector2(0, -4), text.pixelOffset);

		// no room even at size 1, and a language table without fonts
		Translate.fitExternal(text, 1, 1, null, false, false, false, Vector2.zero);
		// The fitting bottoms out at size 1 instead of going lower.
		Assert.Equal(1, text.fontSize);
		Language.SwitchLanguage("EN");
		// With an empty font list swapFont finds nothing to swap and returns Vector4.zero.
		Translate.myFonts = new UnityScript.Lang.Array();
		Assert.Equal(Vector4.zero, Translate.swapFont(text));
	}

	[Fact]
	public void UnifyFontGivesBothLabelsTheSmallerSize()
	{
		GameObject menu = new GameObject(), level = new GameObject();
		menu.AddComponent<GUIText>().fontSize = 40;
		level.AddComponent<GUIText>().fontSize = 30;
		UnifyFont unify = new GameObject().AddComponent<UnifyFont>();
		unify.menu = menu;
		unify.level = level;
		Frames(1);
		// Sizes 40 and 30 give 30, so only the menu label, the larger one, changes on the first
		// frame.
		Assert.Equal(30, ((GUIText)menu.GetComponent(typeof(GUIText))).fontSize);
	}

	[Fact]
	public void TheFirstRunAndTheFlagButtonGoToTheLanguageScreen()
	{
		// Without a saved language the menu sends the first run to level 22. After
		// SwitchLanguage("ZH") the next menu load stays put and draws the flag button.
		PlayerPrefs.DeleteKey("language");
		Load(0);
		Assert.Equal(22, Application.loadedLevel);
		Language.SwitchLanguage("ZH");
		Load(0);
		Assert.Contains("button texture Flag (910, 395, 32, 24)", Engine.Drawn());
		// GUI rects count y down from the top while Input counts up from the bottom: 768 − 400 =
		// 368 from the bottom is 400 from the top, inside the flag's 395 to 419, and x 920 is
		// inside 910 to 942.
		MouseUp(920, 768 - 400);
		Assert.Equal(22, Application.loadedLevel);
	}

	[Fact]
	public void LayoutScriptsScaleFromTheDesignScreen()
	{
		// 2048×1536 is twice the default 1024×768 in each direction, so scaled layouts double, and
		// the background covers the whole screen.
		Screen.width = 2048;
		Screen.height = 1536;
		Load(3);
		Assert.Equal(new Rect(600, 400, 848, 240), Find<GUITexture>("arrows").pixelInset);
		Load(0);
		Assert.Equal(new Rect(0, 0, 2048, 1536), Find<GUITexture>("background").pixelInset);
		Assert.Equal(114, Find<GUIText>("title").fontSize);

		GUITexture texture = new GameObject().AddComponent<GUITexture>();
		texture.pixelInset = new Rect(10, 20, 100, 50);
		GUIAdjust adjust = texture.gameObject.AddComponent<GUIAdjust>();
		adjust.texture = texture;
		// Scaling doubles (10, 20, 100, 50) to (20, 40, 200, 100), and centring then sets x to
		// (2048 − 200) / 2 = 924.
		adjust.scale = adjust.centreHorizontal = true;
		Frames(1);
		Assert.Equal(new Rect(924, 40, 200, 100), texture.pixelInset);
	}

	[Fact]
	public void TheCameraFollowsTheBikeInXAndY()
	{
		// The camera takes the bike's x and y within one frame and keeps its own z of −10.
		Load(3);
		GameObject.Find("Main Camera").transform.position = new Vector3(0, 0, -10);
		GameObject.Find("Motorcycle").transform.position = new Vector3(5, 2, 1);
		Frames(1);
		Assert.Equal(new Vector3(5, 2, -10), GameObject.Find("Main Camera").transform.position);
	}
}
