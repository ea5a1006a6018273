/*
 * Drives the garage's top-bar settings and player-info screens and checks their effects through
 * the UI text, the audio sources and the counted stats. OpenGarage boots a level 4 player.
 * OpenSettings opens the settings through the top bar, so the window is found only after that
 * button's handler has run. Restart keeps the prefs file path across a reset, so a later Boot
 * reads the same save the way a new process would.
 */
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>Boots a level 4 player past the tutorial into the garage and lets it start.</summary>
    static void OpenGarage(string region = "") => BootToGarage(player: new PlayerParams { Name = "Tanker", Level = 4, Region = region });

    static SettingsWindow OpenSettings()
    {
        Object.FindObjectOfType<HungarTopBar>().Settings();
        return Object.FindObjectOfType<SettingsWindow>();
    }

    /// <summary>Quits the app and starts it again from the same save, as a new process would.</summary>
    static void Restart()
    {
        EngineLoop.Quit();
        // The path is read before Reset and restored after it, so the reset does not leave the
        // next boot on a different prefs file.
        string prefs = PlayerPrefs.FilePath;
        EngineLoop.Reset();
        ResetGameStatics();
        PlayerPrefs.FilePath = prefs;
    }

    /// <summary>
    /// The title is the first localized text in the window, so it changes when the language is
    /// switched.
    /// </summary>
    static string Title(SettingsWindow window) => window.GetComponentInChildren<LocalizeText>().GetComponent<Text>().text;

    static AudioSource Music() => Object.FindObjectOfType<MainMusic>().GetComponent<AudioSource>();

    [Fact]
    public void LanguageSwitchReloadsTheGarageInRussianAndTheUpdateNoticeComesOncePerVersion()
    {
        OpenGarage();
        var window = OpenSettings();
        var notice = Object.FindObjectOfType<NewInUpdateWindow>();
        Assert.Equal("Update 1.1.14", notice.Title.text);
        Assert.StartsWith("What's new:", notice.Message.text);
        // Hiding the notice here lets the test check later that a reload under the same version
        // does not show it again.
        notice.Hide();
        Assert.Equal(("EN", "SETTINGS", "Version " + Application.version),
            (window.LangText.text, Title(window), window.VersionText.text));

        // Switching the language reloads the Hungar scene instead of relabeling the open screens.
        window.Lang();
        Assert.Equal("Hungar", RunUntilSceneAsked());
        EngineLoop.RunSeconds(2);
        Assert.Null(Object.FindObjectOfType<NewInUpdateWindow>());
        // The top bar now shows the level in Russian, which proves the reload picked up the new
        // language.
        Assert.Equal("Ур. 4", Object.FindObjectOfType<HungarTopBar>().LevelText.text);
        window = OpenSettings();
        Assert.Equal(("RU", "НАСТРОЙКИ"), (window.LangText.text, Title(window)));
        Assert.Empty(Errors);
    }

    [Fact]
    public void SoundAndMusicOffAreHeardAndKeptAcrossARestartAndTheQualityWindowLeadsBack()
    {
        OpenGarage();
        var window = OpenSettings();
        Assert.True(Music().isPlaying && Music().volume > 0);
        window.Sound();
        // Sound and music are each turned off once. The music source stays in the scene with its
        // volume at zero.
        window.Music();
        Assert.Equal(0, Music().volume);
        SoundManager.PlayClick();
        // After a click sound is requested with sound off, no source other than the music source
        // is playing.
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.GetComponent<MainMusic>() == null);

        Restart();
        Assert.Equal("Hungar", Boot());
        EngineLoop.RunSeconds(2);
        window = OpenSettings();
        Assert.Equal((0f, 0f), (SoundManager.GetSoundLevel(), SoundManager.GetMusicLevel()));
        Assert.False(Music().isPlaying);
        window.ShowQuality();
        Assert.False(window.gameObject.activeSelf);
        Object.FindObjectOfType<QualityWindow>().Close();
        Assert.True(window.gameObject.activeSelf);
        // With both off after the restart, both icons show the SoundOff sprite and the sound icon
        // is tinted ColorOff.
        Assert.Equal((window.SoundOff, window.ColorOff, window.SoundOff), (window.SoundIcon.sprite, window.SoundIcon.color, window.MusicIcon.sprite));

        window.Music();
        Assert.True(Music().isPlaying && Music().volume > 0);
        Assert.Same(window.SoundOn, window.MusicIcon.sprite);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PlayerInfoShowsTheCountedBattleStatsRankTankAndFlagAndOpensTheNameWindow()
    {
        // The "ru" region is used to check that the flag matches the player's region.
        OpenGarage("ru");
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart, 1);
        for (int i = 0; i < 3; i++)
            PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchKill, 1);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.Death, 2);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchWon, 1);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.BulletShot, 10);
        PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.BulletHit, 4);

        Object.FindObjectOfType<HungarTopBar>().PlayerInfo();
        var info = Assert.IsType<PlayerInfoWindow>(ScreenController.GetCurrentScreen());
        // Three kills over two deaths gives an efficiency of 1.5.
        Assert.Equal(("1", "1", "3", "2", "1.5"), (info.Fights.text, info.Wins.text, info.Kills.text, info.Deaths.text, info.Effecs.text));
        // Four hits from ten shots gives an accuracy that starts with 40.
        Assert.StartsWith("40", info.Accus.text);
        Assert.Equal(("Tanker", "Corporal", "Hunter", "Lv. 4"), (info.PlayerName.text, info.RankName.text, info.TankName.text, info.LevelText.text));
        Assert.Same(CountryFlagsList.GetFlag("ru"), info.PlayerFlag.sprite);

        info.ShowNameChangeWindow();
        Assert.IsType<PlayerNameWindow>(ScreenController.GetCurrentScreen());
        Assert.Empty(Errors);
    }
}
