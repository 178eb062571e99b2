/*
 * Checks the main menu after start-up, the settings switches for music and sounds and their
 * persistence, the credits and privacy buttons with their analytics events, the localized texts
 * and their refresh on a language change, and the sound manager's clip channels. Each test starts
 * a game through the base class, clicks named objects through the host's command lines, then reads
 * the scene, the singletons or the recorded events. Restart reuses the same data folder, so
 * anything asserted after it comes from saved data.
 */
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

/// <summary>The menu, settings, localized text and sound.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void StartShowsTheMenu()
    {
        Start();
        // Show returns a text listing of the scene, and the asserts match fragments of it, so a
        // renamed object or a changed label format breaks this test.
        string screen = Host.Commands.Show();
        Assert.Contains("Canvas", screen);
        Assert.Contains("Energy \"20/20\"", screen);
        Assert.Contains("SettingsButton [SettingsButton] [button]", screen);
        // The base constructor clears Debug.errors, so this proves that start-up itself logged no
        // error.
        Assert.Empty(UnityEngine.Debug.errors);
    }

    [Fact]
    public void SettingsChangeVolumesAndSurviveARestart()
    {
        StartVeteran();
        Run("click SettingsButton", "click MusicOffButton", "click SoundsOffButton");
        AudioSource music = SoundManager.instance.GetComponent<AudioSource>();
        Assert.Equal(0, music.volume);
        // GetComponent returns the first AudioSource, which the test treats as music; sounds-off
        // must silence every later source.
        Assert.All(SoundManager.instance.GetComponents<AudioSource>().Skip(1), s => Assert.Equal(0, s.volume));

        Restart();
        Assert.Equal(0, GameManager.instance.musicVolume);
        Assert.Equal(0, GameManager.instance.soundVolume);
        // With the music volume saved at zero, the restarted game does not play the music at all,
        // not just silently.
        Assert.False(SoundManager.instance.GetComponent<AudioSource>().isPlaying);

        Run("click SettingsButton", "click MusicOnButton", "click SoundsOnButton");
        Assert.Equal(1, SoundManager.instance.GetComponent<AudioSource>().volume);
        Assert.True(SoundManager.instance.GetComponent<AudioSource>().isPlaying);
        Assert.All(SoundManager.instance.GetComponents<AudioSource>().Skip(1), s => Assert.Equal(1, s.volume));
        Restart();
        Assert.Equal(1, GameManager.instance.musicVolume);
    }

    [Fact]
    public void CreditsPrivacyAndClose()
    {
        StartVeteran();
        string log = Logged(() => Run("click SettingsButton", "click CreditsButton", "click PrivacyButton"));
        Assert.NotNull(Find("Canvas/CreditsPanel"));
        // Only useGUI events are kept, in the order they were sent: the credits click, then the
        // privacy click.
        Assert.Equal(new[] { "creditos", "privacidad" }, DDNA.Instance.RecordedEvents.Where(e => e.Name == "useGUI").Select(e => e.Parameters["guiInteractor"]));
        // Opening the link shows only as a line on standard output, which Logged captures.
        Assert.Contains("OpenURL: https://studio.example/product-privacy/", log);

        Run("click Canvas/SettingsPanel/CloseButton");
        Assert.Null(Find("Canvas/SettingsPanel"));
    }

    [Fact]
    public void PrivacyDoesNothingOffline()
    {
        System.Environment.SetEnvironmentVariable("INTERNET_REACHABLE", "0");
        StartVeteran();
        Run("click SettingsButton", "click PrivacyButton");
        // With the network reported unreachable, the privacy click sends no useGUI event at all.
        Assert.DoesNotContain(DDNA.Instance.RecordedEvents, e => e.Name == "useGUI");
    }

    [Fact]
    public void LocalizedTextsShowTheirKeysAndFollowALanguageChange()
    {
        StartVeteran();
        Assert.Equal("Archers of the Valley", TextOf("Canvas/Title"));
        Assert.Equal("Level Stars", TextOf("LevelLabel"));
        // The title's first letter is a separate Text from the rest of the word in its child, so
        // the two asserts split one word.
        Assert.Equal("B", TextOf("DarkBookTitle"));
        Assert.Equal("ook of the Dead", TextOf("Canvas/DarkBookTitle/Text"));
        Assert.Equal("The Cursed Valley", Find("MapSign").GetComponent<TMPro.TextMeshPro>().text);
        Run("click SettingsButton", "click CreditsButton");
        Assert.Equal("Made by the studio team\nThanks for playing!", TextOf("CreditsText"));

        // Both labels are overwritten first, so the language command must rewrite them for the
        // asserts below to pass.
        Find("Canvas/Title").GetComponent<UnityEngine.UI.Text>().text = "stale";
        Find("MapSign").GetComponent<TMPro.TextMeshPro>().text = "stale";
        Run("language en");
        Assert.Equal("Archers of the Valley", TextOf("Canvas/Title"));
        Assert.Equal("The Cursed Valley", Find("MapSign").GetComponent<TMPro.TextMeshPro>().text);
    }

    [Fact]
    public void ClipsPlayOnAFreeChannelOnlyWithSoundOn()
    {
        StartVeteran();
        AudioSource music = SoundManager.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("menu_music", music.clip.name);

        Run("click SettingsButton", "click Canvas/SettingsPanel/CloseButton");
        Assert.True(SoundManager.instance.IsClipSounding(GUIManagerMenu.instance.closeSound));
        AudioClip other = AudioClip.Create("other", 44100, 1, 44100, false);
        // PlayClip answers with the channel it used, or -1 when it plays nothing.
        int first = SoundManager.instance.PlayClip(other);
        Assert.NotEqual(-1, first);
        // The first clip still sounds, so the second call must take a different free channel.
        Assert.NotEqual(first, SoundManager.instance.PlayClip(other));

        Run("click SettingsButton", "click SoundsOffButton");
        // With sounds off PlayClip gives -1 even though channels are free.
        Assert.Equal(-1, SoundManager.instance.PlayClip(other));

        SoundManager.instance.StopMusic();
        Assert.False(music.isPlaying);
    }
}
