/*
 * The tests drive the game through typed command lines and check both the scene objects and every
 * line the game prints. The constructor captures console output, clears saved prefs, seeds the
 * random generator and starts the player, so each test begins from launch. Run feeds commands
 * through Player.Run in order, Find and Pool read the live scene, and Said counts whole printed
 * lines, so sound, music, vibration and analytics assertions are exact counts. Engine state is
 * static, so test order within one process matters and runs are kept serial.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the host joins it: its scenes, prefabs and typed commands.</summary>
public class GameTests
{
    /// <summary>
    /// Everything the game writes lands here. xUnit builds a new instance per test, so each test's
    /// Said counts start at zero.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Order matters. Output is redirected before Player.Start so start-up lines are captured.
    /// Prefs are cleared first so start writes fresh defaults, which the first test reads as 3 and
    /// 3. Seed 7 keeps wandering and animation picks repeatable.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        Player.Start();
    }

    /// <summary>
    /// The bool that Player.Run returns is dropped here; the quit test calls Player.Run directly to
    /// read it.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines) Player.Run(line);
    }

    /// <summary>
    /// Escaping makes brackets in lines like "[play] Music: x" literal. The ^ and $ anchors in
    /// multiline mode count only lines that match in full, so "[vibrate]" does not also count a
    /// longer line that starts with it.
    /// </summary>
    int Said(string line) => Regex.Matches(output.ToString(), "^" + Regex.Escape(line) + "$", RegexOptions.Multiline).Count;

    /// <summary>
    /// First throws when no object has the name, so tests that expect an object to be gone use
    /// DoesNotContain instead.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.First(g => g.name == name);

    /// <summary>
    /// Live list of the creatures the running game has spawned; counts below are taken from it.
    /// </summary>
    static List<GameObject> Pool => GameManager.instance.gameObjectPool;

    [Fact]
    public void StartLoadsHomeAndKeepsGameInfoWithItsDefaultsSaved()
    {
        Assert.DoesNotContain(Engine.Objects, g => g.name == "StartScenes");
        Assert.Equal("Start", Find("StartButton").GetComponent<Text>().text);
        Assert.True(GameInfo.instance != null);
        Assert.Equal(3, PlayerPrefs.GetFloat("ElementCount"));
        Assert.Equal(3, PlayerPrefs.GetFloat("ElementSpeed"));
    }

    [Fact]
    public void PlayingSpawnsUpToTheCountWithTheModesBackgroundAndMusic()
    {
        // With the saved count of 3, one second is enough for the pool to fill to 3.
        Run("play LAOSHU", "wait 1");
        Assert.Equal(3, Pool.Count);
        Assert.Equal("backgrounds[LAOSHU]", Find("Background").GetComponent<Image>().sprite.name);
        Assert.Equal(1, Said("[play] Music: laoshuBgm"));
        // Going home and starting SETARIA leaves one creature, since that mode caps the count at
        // one regardless of the saved setting.
        Run("click GameManager.OnHomeClicked", "play SETARIA", "wait 1");
        Assert.Single(Pool);
        Assert.Equal(1, Said("[play] Music: musics[3]"));
    }

    [Fact]
    public void CreaturesWanderAndOneOutsideTheBoundsHeadsBackToTheOrigin()
    {
        Run("play LAOSHU");
        var creature = Pool[0].transform;
        var start = creature.localPosition;
        Run("wait 0.5");
        Assert.NotEqual(start, creature.localPosition);
        // The parent moves up 300 while the creature's local y stays near 0. That shows it steers
        // toward the parent-local origin, not the world origin, dropping from x 2000 to between
        // 1990 and 1999 in half a second.
        Find("Ground").transform.localPosition = new Vector3(0, 300, 0); // the origin is the parent's
        creature.localPosition = new Vector3(2000, 0, 0);
        Run("wait 0.5");
        Assert.InRange(creature.localPosition.x, 1990, 1999);
        Assert.InRange(creature.localPosition.y, -0.1, 0.1);
    }

    [Fact]
    public void TapsStartleThenPopForAPointAndANewCreatureComesAfterThePause()
    {
        Run("play LAOSHU", "tap 0");
        Assert.Equal(1, Said("[play] Sound: laoshuSFX"));
        var creature = Pool[0];
        // The first tap startles and the third pops, and each tap vibrates, for 3 in all. After
        // 1.6 s the creature is destroyed, and Unity's overloaded == then reports it as null. The
        // point shows after a further 0.6 s, and the pool refills to 3 after 2 s more.
        Run("tap 0", "tap 0", "wait 1.6");
        Assert.Equal(1, Said("[play] Sound: laoshuSFX2"));
        Assert.Equal(3, Said("[vibrate]"));
        Assert.True(creature == null);
        Assert.Equal(2, Pool.Count);
        Run("wait 0.6");
        Assert.Equal("1", Find("Score").GetComponent<Text>().text);
        Run("wait 2");
        Assert.Equal(3, Pool.Count);
    }

    [Fact]
    public void TheLockButtonShowsAndHidesTheHomeAndSettingButtons()
    {
        Run("play LAOSHU", "click GameManager.OnLockClicked");
        Assert.True(Find("HomeButton").activeSelf);
        Assert.Equal(Find("SettingAnchor").transform.position, Find("SettingButton").transform.position);
        Assert.Equal("lockOnSprite", Find("Lock").GetComponent<Image>().sprite.name);
        Run("click GameManager.OnLockClicked");
        Assert.False(Find("HomeButton").activeSelf);
        Assert.Equal("lockOffSprite", Find("Lock").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheSettingsDialogSavesWhatItSetsAndTheGameFollows()
    {
        // Each setting is applied and saved as it is set, so the mute flags are already true
        // before any frame runs.
        Run("play LAOSHU", "click GameManager.OnSettingClicked", "set Speed 6", "set Count 5",
            "set MusicToggle off", "set SoundToggle off", "set ShockToggle off");
        Assert.True(GameInfo.instance.musicAudioSource.mute);
        Assert.True(GameInfo.instance.soundAudioSource.mute);
        // One short frame lets the running game respawn to the new count of 5 at speed 6.
        Run("wait 0.2");
        Assert.Equal(5, Pool.Count);
        Assert.All(Pool, g => Assert.Equal(6, g.GetComponent<Toys>().speed));
        Run("tap 0");
        // With shock turned off, a tap produces no vibrate line.
        Assert.Equal(0, Said("[vibrate]"));
        Run("click Setting.CloseSetting");
        Assert.DoesNotContain(Engine.Objects, g => g.name == "SettingDialog");
        Run("click GameManager.OnSettingClicked");
        Assert.Equal("5", Find("CountText").GetComponent<Text>().text);
        Assert.Equal(6, Find("Speed").GetComponent<Slider>().value);
        Assert.False(Find("MusicToggle").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ASpeedChangeWithNoGameRunningIsSaved()
    {
        // A null instance mimics launch with no game running. The second check shows the speed
        // command printed nothing for the missing game.
        GameManager.instance = null; // as at launch, before any game
        Run("click GameInfo.ShowSetting", "set Speed 7");
        Assert.Equal(7, PlayerPrefs.GetFloat("ElementSpeed"));
        Assert.DoesNotContain("set Speed 7:", output.ToString());
    }

    [Fact]
    public void ChosenBackgroundMusicPlaysIsSavedAndShowsWhenTheDialogOpensAgain()
    {
        Run("click GameInfo.ShowSetting", "set 2 on");
        Assert.Equal(1, Said("[play] Music: musics[2]"));
        Run("click Setting.CloseSetting", "click GameInfo.ShowSetting");
        Assert.True(Find("2").GetComponent<Toggle>().isOn);
        Assert.False(Find("0").GetComponent<Toggle>().isOn);
        // The saved music choice replays in another mode, bringing the count for musics[2] to two.
        Run("play YU", "click GameManager.playIndexBGM");
        Assert.Equal(2, Said("[play] Music: musics[2]"));
    }

    [Fact]
    public void TheHomeButtonLoadsHomeBehindTheLoadingViewAndTheGamePlaysAgain()
    {
        Run("play LAOSHU");
        var view = Find("LoadingView");
        // Called directly rather than through Run, so the loading view can be seen before any
        // frame advances.
        GameManager.instance.OnHomeClicked(); // the button, as `click` calls it, before the frame runs
        Assert.True(view.activeSelf);
        Run("wait 1");
        Assert.False(view.activeSelf);
        Assert.Contains(Engine.Objects, g => g.name == "StartButton");
        Run("play YUMAO", "wait 0.1");
        var animations = Pool.Select(g => g.transform.GetComponentsInChildren<SkeletonGraphic>()[0].AnimationState.animationName).ToList();
        Assert.Equal(3, animations.Count);
        Assert.All(animations, a => Assert.Matches("^yumao[123]$", a));
        // With the seeded generator, the three creatures do not all share one of the three yumao
        // animations.
        Assert.NotEqual(1, animations.Distinct().Count());
    }

    [Fact]
    public void AFoxtailTapDuringItsShakeDoesNothing()
    {
        Run("play SETARIA", "tap 0", "tap 0");
        Assert.Equal(1, Said("[play] SETARIA: setaria"));
        Assert.Equal(1, Said("[vibrate]"));
        Run("wait 1", "tap 0");
        Assert.Equal(2, Said("[play] SETARIA: setaria"));
    }

    [Fact]
    public void TheCameraShakesAndComesBackWhereItBegan()
    {
        Run("play LAOSHU", "click ShakeCamera.Shake", "wait 0.5");
        var camera = Find("Camera").transform;
        Assert.NotEqual(Vector3.zero, camera.position);
        Run("wait 0.6");
        Assert.Equal(Vector3.zero, camera.position);
    }

    [Fact]
    public void LabelsFollowTheDevicesLanguageAndAnUnknownKeyShowsEmpty()
    {
        // A separate process is used because the language is read from LANG at start-up, and this
        // process has already started.
        var host = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = Path.GetTempPath(),
            Environment = { ["LANG"] = "ja_JP.UTF-8" }
        };
        using (var process = Process.Start(host))
        {
            process.StandardInput.WriteLine("show");
            // Closing input lets the host reach end of input and exit, so ReadToEnd returns.
            process.StandardInput.Close();
            Assert.Contains("StartButton (0, -200) Text \"スタート\"", process.StandardOutput.ReadToEnd());
        }
        var label = new GameObject("Label");
        label.AddComponent<Text>().text = "old";
        label.AddComponent<LangTxt>().key = "nokey";
        // One frame lets LangTxt apply its key. An unknown key replaces "old" with null.
        Run("wait 0.1");
        Assert.Null(label.GetComponent<Text>().text);
    }

    [Fact]
    public void TheHomeScenesButtonsOpenTheSiteStartAndQuit()
    {
        // The argument 3 ends up as the article id in the opened address.
        Run("click TALNOBEX.GoWeb 3", "click ShareForIOS.ShareApp");
        Assert.Equal(1, Said("[open] https://www.studio.example/dist/#/artcile?aid=3"));
        Assert.Equal(1, Said("[open] https://apps.studio.example/app/id1000000001"));
        var canvas = Find("Canvas");
        Run("click TALNOBEX.StartGame");
        Assert.True(canvas == null);
        Assert.Equal(1, PlayerPrefs.GetInt("isFirst"));
        // Player.Run returns false for the quit command, and quitting resets isFirst to 0.
        Assert.False(Player.Run("click TALNOBEX.QuitGame"));
        Assert.Equal(0, PlayerPrefs.GetInt("isFirst"));
    }

    [Fact]
    public void CancellingTheMessageClearsAndHidesIt()
    {
        Run("set MessageInput hello", "click Message.OnCancel");
        Assert.Equal("", Find("MessageInput").GetComponent<InputField>().text);
        Assert.False(Find("MessagePanel").activeSelf);
    }

    [Fact]
    public void AnalyticsHearPauseResumeAndQuit()
    {
        // Pausing, resuming and quitting each print exactly one analytics line.
        Run("pause", "resume");
        Player.Quit();
        Assert.Equal(1, Said("[umeng] onPause"));
        Assert.Equal(1, Said("[umeng] onResume"));
        Assert.Equal(1, Said("[umeng] onKillProcess"));
    }

    [Fact]
    public void GameInfoGettersSaveDefaultsReadZeroAsOffAndGiveSetariaOneCreature()
    {
        // Prefs are cleared after start, which shows the getters write defaults back on read:
        // shock defaults to true and is stored as 1.
        PlayerPrefs.DeleteAll();
        Assert.Equal(3, GameInfo.instance.GetElementCount());
        Assert.True(GameInfo.instance.GetIsShock());
        Assert.Equal(1, PlayerPrefs.GetInt("isShock"));
        // A stored 0 reads as off.
        PlayerPrefs.SetInt("isAudio", 0);
        Assert.False(GameInfo.instance.GetIsAudio());
        PlayerPrefs.SetFloat("ElementCount", 4);
        // SETARIA returns 1 whatever count is saved, and leaves the saved 4 untouched.
        GameInfo.instance.playType = PlayType.SETARIA;
        Assert.Equal(1, GameInfo.instance.GetElementCount());
        Assert.Equal(4, PlayerPrefs.GetFloat("ElementCount"));
    }

    [Fact]
    public void SoundEffectsFollowTheModeAndJiguangSwapsItsTwo()
    {
        // In the mode set at start, index 1 plays the clip named fishSFX2.
        GameInfo.instance.PlaySFX(1);
        Assert.Equal("fishSFX2", GameInfo.instance.soundAudioSource.clip.name);
        // JIGUANG swaps its two effects, so index 0 plays sounds[1] and index 1 plays sounds[0].
        GameInfo.instance.playType = PlayType.JIGUANG;
        GameInfo.instance.PlaySFX(0);
        Assert.Equal("sounds[1]", GameInfo.instance.soundAudioSource.clip.name);
        GameInfo.instance.PlaySFX(1);
        Assert.Equal("sounds[0]", GameInfo.instance.soundAudioSource.clip.name);
    }
}
