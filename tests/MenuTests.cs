/*
 * Tests the menu scenes. MenuTest builds each screen's objects by hand: selectors, the level
 * selector with its fade logic, the pause menu, and music sources. It also supplies input helpers,
 * where Press holds a button for two frames and then waits two, Stick sets the horizontal axis,
 * and Click aims the mouse through Camera.main, which Clicker must create first. The test classes
 * check which scene loads, which texts and positions show, what is written to the preferences file
 * at prefsPath, and how music and effects follow the options and the pause menu. Static state in
 * MenuActivator, GameOptions and LevelUnlockLogic is set and read directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Scenes of the front end, options, pause menu, post-game and title, joined as the game joins them.
public abstract class MenuTest : SceneTest {
	/// <summary>
	/// These are the scene names behind the level selector and LevelUnlockLogic.LevelNames.
	/// Selecting index 1 loads "Level2".
	/// </summary>
	protected static readonly string[] Files = { "Level1", "Level2", "Level3" };

	/// <summary>
	/// MenuActive is static, and xUnit builds a new instance for each test, so this clears it
	/// before every test.
	/// </summary>
	protected MenuTest() { MenuActivator.MenuActive = false; }

	/// <summary>
	/// The button is held for two frames and released for two, so the press and the release each
	/// last a whole update before the next input.
	/// </summary>
	protected static void Press(string button) {
		Input.Hold(button);
		Frames.Step(2);
		Input.Hold(button, false);
		Frames.Step(2);
	}

	protected static void Stick(float x, int frames = 1) {
		Input.SetAxis("Horizontal", x);
		Frames.Step(frames);
	}

	/// <summary>
	/// Reads _LightColour0 from the shared material, which the fade and particle checks compare.
	/// </summary>
	protected static Color Colour(GameObject go) { return go.GetComponent<Renderer>().sharedMaterial.GetColor("_LightColour0"); }

	/// <summary>
	/// Places the component's object at x on the y 0 line. Selector positions asserted below follow
	/// these x values.
	/// </summary>
	protected static T At<T>(string name, float x) where T : Component, new() {
		return Scenes.Make(name, new Vector3(x, 0, 0)).AddComponent<T>();
	}

	protected static MenuSelector Selector(params BaseButton[] buttons) {
		MenuSelector menu = Scenes.With<MenuSelector>("MenuSelector");
		menu.buttons = buttons;
		// MenuSelector moves this marker onto the selected button, and the tests read its position
		// to tell which button is selected.
		menu.SelectorDisplay = new GameObject("Selector").transform;
		return menu;
	}

	protected static FrontEndLogic Fade() {
		FrontEndLogic logic = Scenes.With<FrontEndLogic>("FrontEndLogic");
		logic.fadePlane = new GameObject("FadePlane");
		// Scenes.Shown gives the fade plane a renderer, so Colour can read its material.
		Scenes.Shown(logic.fadePlane);
		logic.DiamondA = new GameObject("DiamondA");
		logic.DiamondB = new GameObject("DiamondB");
		logic.DiamondC = new GameObject("DiamondC");
		return logic;
	}

	protected static LevelSelecter FrontEnd() {
		LevelSelecter select = Scenes.With<LevelSelecter>("LevelName");
		select.gameObject.AddComponent<TextMesh>();
		select.logic = Fade();
		// The display names match Files by index. The padlock object is what the selector shows
		// for a locked level.
		select.levels = new[] { "Moon", "Mars", "Pluto" };
		select.levelFiles = Files;
		Scenes.With<LevelLock>("Padlock");
		return select;
	}

	/// <summary>
	/// A single button of type 0 is enough for a push right to advance the selection.
	/// </summary>
	protected static LevelChangeButton Changer(LevelSelecter select, int type) {
		LevelChangeButton button = Scenes.With<LevelChangeButton>("Change" + type);
		button.levelSelect = select;
		button.type = type;
		return button;
	}

	/// <summary>
	/// The camera at z -10 is what Click projects through. The TouchHandler's AudioSource is the
	/// click sound, and the handler deactivates its object on start.
	/// </summary>
	protected static AudioSource Clicker() {
		Scenes.Make("Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
		return Scenes.With<TouchHandler>("TouchHandler").gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Projects a world point to the screen through Camera.main and holds the left button for one
	/// frame.
	/// </summary>
	protected static void Click(Vector3 at) {
		Input.mousePosition = Camera.main.WorldToScreenPoint(at);
		Input.SetMouseButton(0, true);
		Frames.Step(1);
		Input.SetMouseButton(0, false);
		Frames.Step(1);
	}

	/// <summary>
	/// ForceFullVolume sets the source's volume to 1 when on and 0.25 when off, as the pause test
	/// shows.
	/// </summary>
	protected static AudioSource Music(bool full) {
		MusicSource music = Scenes.With<MusicSource>("Music");
		music.ForceFullVolume = full;
		return music.gameObject.AddComponent<AudioSource>();
	}

	protected static OptionToggle Toggle(OptionToggle.OptionType type, float x) {
		OptionToggle toggle = At<OptionToggle>(type + "Toggle", x);
		toggle._Type = type;
		return toggle;
	}

	// A level with a pause menu holding Restart and Quit, built whenever "Level1" loads.
	protected static MenuActivator LoadPauseLevel() {
		Frames.LoadScene = name => {
			Scenes.Level1();
			MenuActivator system = Scenes.With<MenuActivator>("MenuSystem");
			system.Menu = new GameObject("Menu");
			RestartButton restart = At<RestartButton>("Restart", 0);
			QuitButton quit = At<QuitButton>("Quit", 1);
			// Both buttons act on the same MenuActivator.
			restart._MenuSytem = quit._MenuSytem = system;
			MenuSelector menu = Selector(restart, quit);
			// Everything sits under Menu, so deactivating Menu hides the buttons and the selector
			// marker together.
			foreach (Component c in new Component[] { restart, quit, menu, menu.SelectorDisplay }) c.transform.parent = system.Menu.transform;
			system.Menu.SetActive(false);
		};
		Application.LoadLevel("Level1");
		Frames.Step(1);
		// A reload builds a new MenuActivator, so tests that reload look it up again.
		return Object.FindObjectOfType<MenuActivator>();
	}

	/// <summary>
	/// A one-frame click that ends the level intro. The pause menu only opens after it.
	/// </summary>
	protected static void SkipIntro() {
		Input.SetMouseButton(0, true);
		Frames.Step(1);
		Input.SetMouseButton(0, false);
		Frames.Step(1);
	}
}

public class MenuFrontEndTests : MenuTest {
	[Fact]
	public void FrontEndFadesInAndOutAndShowsTheLevelsMedals() {
		LevelUnlockLogic.UnlockLevel(1, 30);
		LevelUnlockLogic.SetCurrentLevel(1);
		FrontEndLogic logic = Fade();
		Frames.Step(60);
		// Level 1 is unlocked with 30 and made current. At frame 60 the fade alpha is 0.5, so the
		// fade-in runs linearly over about 120 frames, and two of the three diamonds show.
		Assert.Equal(0.5, Colour(logic.fadePlane).a, 3);
		Assert.True(logic.DiamondA.activeSelf && logic.DiamondB.activeSelf && !logic.DiamondC.activeSelf);
		// By frame 121 the state is run and the plane is hidden. Setting exit shows the plane
		// again, its alpha reaches 0.25 after 30 frames, or 30 of 120, and exit completes within
		// 91 more.
		Frames.Step(61);
		Assert.Equal(FrontEndLogic.FrontEndState.eFrontendRun, logic.state);
		Assert.False(logic.fadePlane.activeSelf);
		logic.state = FrontEndLogic.FrontEndState.eFrontendExit;
		Frames.Step(30);
		Assert.True(logic.fadePlane.activeSelf);
		Assert.Equal(0.25, Colour(logic.fadePlane).a, 3);
		Frames.Step(91);
		Assert.Equal(FrontEndLogic.FrontEndState.eFrontendExitComplete, logic.state);
	}

	[Fact]
	public void FireOnAnOpenLevelFadesOutAndLoadsItsFile() {
		LevelUnlockLogic.UnlockLevel(0, 50);
		LevelSelecter select = FrontEnd();
		Changer(select, 0);
		// The 121 frames let the fade-in finish. A three-frame push right selects Mars, which is
		// open, so the padlock is inactive.
		Frames.Step(121);
		Stick(1, 3);
		Stick(0);
		Assert.Equal("Mars", select.GetComponent<TextMesh>().text);
		Assert.False(Object.FindObjectOfType<LevelLock>());
		Press("Fire1");
		// Fire starts the exit fade. Nothing has loaded after 100 frames; within 25 more Level2
		// loads, and LevelUnlockLogic records index 1 and the very Files array as its names.
		Frames.Step(100);
		Assert.Equal(FrontEndLogic.FrontEndState.eFrontendExit, select.logic.state);
		Assert.Equal("", Application.loadedLevelName);
		Frames.Step(25);
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(1, LevelUnlockLogic.GetCurrentLevel());
		Assert.Equal("Level2", LevelUnlockLogic.GetCurrentLevelName());
		Assert.Same(Files, LevelUnlockLogic.LevelNames);
	}

	[Fact]
	public void SelectionWrapsAndALockedLevelIgnoresFire() {
		LevelSelecter select = FrontEnd();
		LevelLock padlock = Object.FindObjectOfType<LevelLock>();
		Frames.Step(1);
		// Level 0 shows no padlock even with nothing unlocked. Prev from 0 wraps to 2, and Next
		// from 2 wraps to 0.
		Assert.False(padlock.gameObject.activeSelf);
		select.Prev();
		Assert.Equal(2, select.levelID);
		select.Next();
		Assert.Equal(0, select.levelID);
		// Next selects level 1, which is locked. Fire leaves the logic running, shows the padlock
		// and loads nothing.
		select.Next();
		Frames.Step(121);
		Press("Fire1");
		Frames.Step(150);
		Assert.True(padlock.gameObject.activeSelf);
		Assert.Equal(FrontEndLogic.FrontEndState.eFrontendRun, select.logic.state);
		Assert.Equal("", Application.loadedLevelName);
	}

	[Fact]
	public void LevelChangeButtonsStepOncePerPushOfTheStick() {
		LevelSelecter select = FrontEnd();
		Changer(select, 0);
		Changer(select, 1);
		Frames.Step(1);
		// A stick held for five frames steps only once. A dip to 0.45 and back to 1 is not a new
		// push, but a return to 0 is, and stepping left from 0 wraps to 2.
		Stick(1, 5);
		Assert.Equal(1, select.levelID);
		Stick(0.45f);
		Stick(1);
		Assert.Equal(1, select.levelID);
		Stick(0);
		Stick(-1, 3);
		Assert.Equal(0, select.levelID);
		Stick(0);
		Stick(-1);
		Assert.Equal(2, select.levelID);
	}

	[Fact]
	public void LevelInfoFollowsTheSelectedLevel() {
		LevelUnlockLogic.UnlockLevel(0, 12.345f);
		LevelSelecter select = FrontEnd();
		TextMesh required = Scenes.With<RequiredDiamondDisplayer>("Required").gameObject.AddComponent<TextMesh>();
		Transform timePanel = Scenes.With<RequireTimeDisplay>("TimePanel").transform;
		TextMesh gold = Scenes.With<RequireTimeValueDisplay>("Gold").gameObject.AddComponent<TextMesh>();
		RequireTimeValueDisplay bronzeValue = Scenes.With<RequireTimeValueDisplay>("Bronze");
		bronzeValue.type = RequireTimeValueDisplay.awardType.bronze;
		TextMesh bronze = bronzeValue.gameObject.AddComponent<TextMesh>();
		TextMesh best = Scenes.With<BestTimeDisplay>("Best").gameObject.AddComponent<TextMesh>();
		TextMesh diamonds = Scenes.With<DiamondDisplayer>("Diamonds").gameObject.AddComponent<TextMesh>();
		LevelBGDisplay bg = Scenes.With<LevelBGDisplay>("Background");
		bg.LevelTextures = Files.Select(f => new Texture2D(1, 1)).ToArray();
		Material picture = Scenes.Shown(bg.gameObject).sharedMaterial;
		Frames.Step(1);
		// With level 0 selected there is no star requirement, the time panel stays at the origin
		// and gold shows dashes. The best time 12.345 prints with two decimals, as 12.34.
		Assert.Equal("", required.text);
		Assert.Equal(Vector3.zero, timePanel.position);
		Assert.Equal("--", gold.text);
		Assert.Equal("Best Time: 12.34", best.text);
		Assert.Equal("3 x", diamonds.text);
		Assert.Same(bg.LevelTextures[0], picture.mainTexture);

		// Prev wraps to level 2, which asks for 4 stars, moves the time panel to z 1000, shows a
		// gold target of 15 and no bronze or best time, and switches to the third background.
		select.Prev();
		Frames.Step(1);
		Assert.Equal("Win 4 Stars", required.text);
		Assert.Equal(1000, timePanel.position.z);
		Assert.Equal("15", gold.text);
		Assert.Equal("--", bronze.text);
		Assert.Equal("Best Time: --", best.text);
		Assert.Same(bg.LevelTextures[2], picture.mainTexture);
	}

	[Fact]
	public void BestTimesFromAThousandShowDashes() {
		TextMesh best = Scenes.With<BestTimeDisplay>("Best").gameObject.AddComponent<TextMesh>();
		LevelUnlockLogic.UnlockLevel(0, 1000);
		Frames.Step(1);
		// The display re-reads each frame. A best of 1000 shows dashes while 999.5 prints, so the
		// cut-off lies between the two.
		Assert.Equal("Best Time: --", best.text);
		LevelUnlockLogic.UnlockLevel(0, 999.5f);
		Frames.Step(1);
		Assert.Equal("Best Time: 999.50", best.text);
	}
}

public class MenuScreenTests : MenuTest {
	[Fact]
	public void MenuSelectorMovesWithTheStickAndPressesWithFire() {
		MenuSelector menu = Selector(Toggle(OptionToggle.OptionType.Music, 0), Toggle(OptionToggle.OptionType.Sound, 2));
		Frames.Step(1);
		// The marker sits at the selected button's x and y, with z 0.2. After one push right, Fire
		// acts on the selected toggle only: sound ends off while music stays on.
		Assert.Equal(new Vector3(0, 0, 0.2f), menu.SelectorDisplay.position);
		Stick(1);
		Stick(0);
		Press("Fire1");
		Assert.True(GameOptions.MusicOn);
		Assert.False(GameOptions.SoundOn);
		Assert.Equal(new Vector3(2, 0, 0.2f), menu.SelectorDisplay.position);
	}

	[Fact]
	public void MenuSelectorWrapsAndStepsOncePerPush() {
		MenuSelector menu = Selector(At<OptionsButton>("A", 0), At<OptionsButton>("B", 1), At<OptionsButton>("C", 2));
		Frames.Step(1);
		// Five held frames to the left wrap once, from the first button to the last at x 2. A push
		// made while Fire1 is held neither moves the marker nor presses the button, which would
		// load OptionsScreen. The next clean push wraps from 2 to 0.
		Stick(-1, 5);
		Assert.Equal(2, menu.SelectorDisplay.position.x);
		Input.Hold("Fire1");
		Stick(1);
		Input.Hold("Fire1", false);
		Stick(0, 2);
		Assert.Equal("", Application.loadedLevelName);
		Assert.Equal(2, menu.SelectorDisplay.position.x);
		Stick(1);
		Stick(0);
		Assert.Equal(0, menu.SelectorDisplay.position.x);
	}

	[Fact]
	public void AClickWhoseCameraRayHitsAButtonPressesIt() {
		AudioSource click = Clicker();
		OptionToggle sound = Scenes.Box("Sound", Vector3.zero, Vector3.one).gameObject.AddComponent<OptionToggle>();
		sound._Type = OptionToggle.OptionType.Sound;
		Frames.Step(1);
		// The click sound starts inactive and is re-enabled by hand. The first click plays it and
		// turns sound off. After the source is paused, the second click stays silent yet turns
		// sound back on, so the click sound follows the setting in force before the toggle.
		Assert.False(click.gameObject.activeSelf);
		click.gameObject.SetActive(true);
		Click(Vector3.zero);
		Assert.True(click.isPlaying);
		Assert.False(GameOptions.SoundOn);
		click.Pause();
		Click(Vector3.zero);
		Assert.False(click.isPlaying);
		Assert.True(GameOptions.SoundOn);
	}

	[Fact]
	public void ScreenButtonsLoadTheScenesTheyName() {
		Scenes.With<TitleScreenButton>("Title");
		Press("Fire2");
		// The title button reacts to Fire2, and FrontEndButton reacts to Fire1. Buttons inside a
		// selector get a frame to start before Fire presses them.
		Assert.Equal("Init", Application.loadedLevelName);
		Scenes.With<FrontEndButton>("Play");
		Press("Fire1");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Selector(At<OptionsButton>("Options", 0));
		Frames.Step(1);
		Press("Fire1");
		Assert.Equal("OptionsScreen", Application.loadedLevelName);
		LevelUnlockLogic.UnlockLevel(0, 12);
		Selector(At<MainMenuButton>("Back", 0));
		Frames.Step(1);
		Press("Fire1");
		Assert.Equal("Init", Application.loadedLevelName);
		// After the back button, the preferences file holds level 0's time on a tab-separated
		// line.
		Assert.Contains("Level0\t12", File.ReadAllText(prefsPath));
	}

	[Fact]
	public void OptionsTurnSoundAndMusicOffForTheNextBoot() {
		Transform musicMark = Scenes.Make("MusicOn", new Vector3(0, 1, 0)).AddComponent<OptionDisplay>().transform;
		OptionDisplay soundMark = Scenes.Make("SoundOn", new Vector3(1, 1, 0)).AddComponent<OptionDisplay>();
		soundMark._Type = OptionDisplay.OptionType.Sound;
		Selector(Toggle(OptionToggle.OptionType.Music, 0), Toggle(OptionToggle.OptionType.Sound, 1), At<MainMenuButton>("Back", 2));
		Frames.Step(1);
		// An option marker stays where it was placed while its option is on, and moves to
		// (0,0,-100) once the option is turned off.
		Assert.Equal(new Vector3(0, 1, 0), musicMark.position);
		Press("Fire1");
		Stick(1);
		Stick(0);
		Press("Fire1");
		Assert.Equal(new Vector3(0, 0, -100), musicMark.position);
		Assert.Equal(new Vector3(0, 0, -100), soundMark.transform.position);
		Stick(1);
		Stick(0);
		Press("Fire1");
		Assert.Equal("Init", Application.loadedLevelName);

		Frames.Reset();
		// Frames.Reset starts a fresh scene. Initialise turns both flags off even though they were
		// just set true, so the saved options are read back.
		GameOptions.MusicOn = GameOptions.SoundOn = true;
		new GameObject("Init").AddComponent<Initialise>();
		Assert.False(GameOptions.MusicOn || GameOptions.SoundOn);
		AudioSource music = Music(false), click = Clicker();
		SoundEffects sounds = Scenes.With<SoundEffects>("SoundEffects");
		sounds.JumpSound = sounds.gameObject.AddComponent<AudioSource>();
		Scenes.Box("Button", Vector3.zero, Vector3.one).gameObject.AddComponent<BaseButton>();
		Frames.Step(1);
		click.gameObject.SetActive(true);
		Click(Vector3.zero);
		sounds.PlaySound(SoundEffects.SoundEffect.Jump);
		// With both options off, the music, the click on the button and the jump effect all stay
		// silent.
		Assert.False(music.isPlaying || click.isPlaying || sounds.JumpSound.isPlaying);
	}

	[Fact]
	public void EffectsPlayTheirSourcesAndMusicPausesWithTheMenu() {
		LoadPauseLevel();
		AudioSource quiet = Music(false), full = Music(true);
		SoundEffects sounds = Object.FindObjectOfType<SoundEffects>();
		SkipIntro();
		// Music starts once the intro is skipped, at 0.25 volume unless ForceFullVolume is set.
		Assert.True(quiet.isPlaying && full.isPlaying);
		Assert.Equal(0.25f, quiet.volume);
		Assert.Equal(1f, full.volume);
		AudioSource[] sources = { sounds.CollectSound, sounds.FootStepSound, sounds.JumpSound, sounds.DieSound };
		foreach (AudioSource s in sources) s.Pause();
		for (int i = 0; i < 4; i++) {
			// Enum value i plays sources[i], and each call adds exactly one more playing source.
			sounds.PlaySound((SoundEffects.SoundEffect)i);
			Assert.Equal(i + 1, sources.Count(s => s.isPlaying));
			Assert.True(sources[i].isPlaying);
		}
		// Opening the pause menu pauses both music sources, and closing it resumes them.
		Press("Menu");
		Assert.False(quiet.isPlaying || full.isPlaying);
		Press("Menu");
		Assert.True(quiet.isPlaying && full.isPlaying);
	}

	[Fact]
	public void MusicResumesOnlyWhatTheMenuPausedAndNoEffectPlaysWithSoundOff() {
		LoadPauseLevel();
		AudioSource stopped = Music(false), playing = Music(false);
		SkipIntro();
		stopped.Pause();
		Press("Menu");
		Press("Menu");
		Assert.True(playing.isPlaying);
		// A source paused before the menu opened stays paused after it closes, so only the sources
		// the menu paused resume.
		Assert.False(stopped.isPlaying);
		GameOptions.SoundOn = false;
		SoundEffects sounds = Object.FindObjectOfType<SoundEffects>();
		sounds.JumpSound.Pause();
		// With SoundOn false, PlaySound starts nothing.
		sounds.PlaySound(SoundEffects.SoundEffect.Jump);
		Assert.False(sounds.JumpSound.isPlaying);
	}

	[Fact]
	public void PauseMenuStopsTimeRestartsAndQuits() {
		MenuActivator system = LoadPauseLevel();
		LevelLogic first = Object.FindObjectOfType<LevelLogic>();
		Press("Menu");
		// Menu is ignored during the intro.
		Assert.False(system.Menu.activeSelf);
		SkipIntro();
		Press("Menu");
		Assert.True(system.Menu.activeSelf && MenuActivator.MenuActive);
		// The open menu sets timeScale to 0, and closing it restores 1. Fire on Restart then
		// reloads Level1, which clears MenuActive and builds a new LevelLogic that is back in its
		// intro.
		Assert.Equal(0, Time.timeScale);
		Press("Menu");
		Assert.False(system.Menu.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Press("Menu");
		Press("Fire1");
		Assert.False(system.Menu.activeSelf || MenuActivator.MenuActive);
		Assert.Equal("Level1", Application.loadedLevelName);
		LevelLogic second = Object.FindObjectOfType<LevelLogic>();
		Assert.True(second && second != first && second.IsIntroActive());

		system = Object.FindObjectOfType<MenuActivator>();
		SkipIntro();
		Press("Menu");
		Stick(1);
		Stick(0);
		// Quit closes the menu and locks the new level's input. FrontEnd then loads within 180
		// frames with timeScale at 1.
		Press("Fire1");
		Assert.False(MenuActivator.MenuActive);
		Assert.True(second.IsInputLocked());
		Frames.Step(180);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PostGameShowsTheTimeAndNextLevelSavesAndLoadsIt() {
		LevelUnlockLogic.LevelNames = Files;
		LevelUnlockLogic.UnlockLevel(0, 12.345f);
		LevelCompletionLogic completion = Scenes.PostGame();
		Transform padlock = Scenes.With<NextLevelLock>("NextLock").transform;
		Selector(Scenes.With<NextLevelButton>("Next"));
		Frames.Step(1);
		// The completion time prints with two decimals. The padlock moved to z -100 shows the next
		// level is open.
		Assert.Equal("Time: 12.34", completion.completionTimeText.text);
		Assert.Equal(-100, padlock.position.z);
		Press("Fire1");
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(1, LevelUnlockLogic.GetCurrentLevel());
		// Fire loads Level2 and makes index 1 current, and the saved file keeps the full time
		// 12.345.
		Assert.Contains("Level0\t12.345", File.ReadAllText(prefsPath));
	}

	[Fact]
	public void NextLevelStaysShutWhenLockedLastOrUnnamed() {
		LevelUnlockLogic.LevelNames = Files;
		Transform padlock = Scenes.With<NextLevelLock>("NextLock").transform;
		TextMesh label = Scenes.With<NextLevelLock>("NextText").gameObject.AddComponent<TextMesh>();
		Selector(Scenes.With<NextLevelButton>("Next"));
		Frames.Step(1);
		// With nothing unlocked the padlock stays at the origin, the label is dimmed to (0, .25,
		// 0), and Fire does nothing.
		Assert.Equal(Vector3.zero, padlock.position);
		Assert.Equal(new Color(0, .25f, 0), label.color);
		Press("Fire1");
		LevelUnlockLogic.UnlockAllLevels();
		LevelUnlockLogic.SetCurrentLevel(29);
		// Even with everything unlocked, Fire at index 29 leaves the current level unchanged. With
		// LevelNames null, Fire loads nothing either, and no preferences file is written.
		Press("Fire1");
		Assert.Equal(29, LevelUnlockLogic.GetCurrentLevel());
		LevelUnlockLogic.SetCurrentLevel(0);
		LevelUnlockLogic.LevelNames = null;
		Press("Fire1");
		Assert.Equal(0, LevelUnlockLogic.GetCurrentLevel());
		Assert.Equal("", Application.loadedLevelName);
		Assert.False(File.Exists(prefsPath));
	}

	[Fact]
	public void ControllerDialogueShowsUntilAJoystickIsConnected() {
		ShowControllerDialogue show = Scenes.With<ShowControllerDialogue>("Title");
		show._Dialogue = new GameObject("Dialogue");
		show._Play = new GameObject("Play");
		show._Dialogue.SetActive(false);
		Frames.Step(1);
		// The check runs every frame. The dialogue shows and Play hides while no joystick is
		// listed, and they swap when one appears or the list empties again.
		Assert.True(show._Dialogue.activeSelf && !show._Play.activeSelf);
		Input.joystickNames = new[] { "Pad" };
		Frames.Step(1);
		Assert.True(!show._Dialogue.activeSelf && show._Play.activeSelf);
		Input.joystickNames = new string[0];
		Frames.Step(1);
		Assert.True(show._Dialogue.activeSelf && !show._Play.activeSelf);
	}

	/// <summary>
	/// Each call builds a new title and steps one frame, so the title's start logic reads the
	/// LevelUnlockLogic state at that moment.
	/// </summary>
	static AlternateTitleLogic Title() {
		AlternateTitleLogic title = Scenes.With<AlternateTitleLogic>("Title");
		title._Robot = new GameObject("Robot").transform;
		title._Robot.gameObject.SetActive(false);
		title._ManAnim = new GameObject("Man").AddComponent<Animation>();
		title.particles = new GameObject("Particles").AddComponent<ParticleSystem>();
		Scenes.Shown(title.particles.gameObject);
		Frames.Step(1);
		return title;
	}

	[Fact]
	public void TitleShowsTheHappyRobotOnceTheGameIsCompleted() {
		AlternateTitleLogic title = Title();
		Assert.False(title._Robot.gameObject.activeSelf || title._ManAnim.IsPlaying("Happy2"));
		Assert.Equal(Color.black, Colour(title.particles.gameObject));
		// Once gameCompleted is 1, a new title shows the robot, plays Happy2, and turns the
		// particles from black to white.
		LevelUnlockLogic.gameCompleted = 1;
		title = Title();
		Assert.True(title._Robot.gameObject.activeSelf && title._ManAnim.IsPlaying("Happy2"));
		Assert.Equal(Color.white, Colour(title.particles.gameObject));
	}
}
