/*
 * Tests the options pane, built in code with only the icons and labels its actions touch. The
 * music and sound buttons are pressed through Invoke and a short run; their volume events are
 * counted, and the flipped flags are checked after Options.Load. Language changes go through
 * ChangeLanguage and are checked against StringManager. Each test puts back what it changed: the
 * two flags are pressed again, and the language is set back to English.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// Puts the SpritableTextMeshPro, with its TextMeshPro, on the same object before the
	/// TMPStringLabel; the tests read the label's id to see which text it shows.
	/// </summary>
	static TMPStringLabel Label(Transform parent)
	{
		var go = new GameObject("Label");
		go.transform.parent = parent;
		go.AddComponent<SpritableTextMeshPro>().tmPro = go.AddComponent<TMPro.TextMeshPro>();
		return go.AddComponent<TMPStringLabel>();
	}

	static OptionsPane Pane()
	{
		var go = new GameObject("OptionsPane");
		var pane = go.AddComponent<OptionsPane>();
		// The music icon sits on the pane's own object, while the sound icon gets a separate root
		// object.
		pane.musicIcon = go.AddComponent<SpriteRenderer>();
		pane.soundIcon = new GameObject("SoundIcon").AddComponent<SpriteRenderer>();
		pane.musicLabel = Label(go.transform);
		pane.soundLabel = Label(go.transform);
		return pane;
	}

	/// <summary>
	/// Invoke with zero delay only queues the private action, so the 0.1 s run lets it fire before
	/// the caller's asserts.
	/// </summary>
	static void Press(MonoBehaviour control, string method)
	{
		control.Invoke(method, 0f);
		GameStart.Run(0.1f);
	}

	[Fact]
	public void MusicAndSoundButtonsFireTheirEventsAndAreKeptAfterReload()
	{
		GameStart.Ensure();
		bool music = Options.MusicEnabled, sound = Options.SoundEnabled;
		int musicEvents = 0, soundEvents = 0;
		// Each press must raise only its own event, so each handler counts a separate event.
		EventExtensions.EventDelegate onMusic = () => musicEvents++, onSound = () => soundEvents++;
		Options.MusicVolumeChangedEvent += onMusic;
		Options.SoundVolumeChangedEvent += onSound;
		var pane = Pane();
		try
		{
			Press(pane, "MusicAction");
			Assert.Equal(1, musicEvents);
			Assert.Equal(0, soundEvents);
			// The label names the new state: with music on at the start, the press turns it off
			// and the id reads options_music_off.
			Assert.Equal(music ? "options_music_off" : "options_music_on", pane.musicLabel.id);
			Press(pane, "SoundAction");
			Assert.Equal(1, soundEvents);

			// Reloading the options means both flipped values must come from what was stored.
			Options.Load();
			Assert.Equal(!music, Options.MusicEnabled);
			Assert.Equal(!sound, Options.SoundEnabled);
		}
		finally
		{
			Press(pane, "MusicAction");
			Press(pane, "SoundAction");
			Options.MusicVolumeChangedEvent -= onMusic;
			Options.SoundVolumeChangedEvent -= onSound;
			Object.Destroy(pane.gameObject);
		}
		// These run after the finally block has pressed each button a second time, so both flags
		// must be back at their start values.
		Assert.Equal(music, Options.MusicEnabled);
		Assert.Equal(sound, Options.SoundEnabled);
	}

	// The language list's buttons (LanguageButton calls ChangeLanguage): every offered language loads its translation
	// and reloads the scene, which takes the pane away; German shows its own text; then back to English.
	[Fact]
	public void EveryOfferedLanguageSwitchesAndReloadsTheScene_ThenBackToEnglish()
	{
		GameStart.Ensure();
		string english = StringManager.Get("options_music_on");
		try
		{
			// Each language needs a fresh pane, because the reload destroys the previous one; the
			// pane == null check relies on Unity's equality for destroyed objects.
			foreach (string id in StringManager.supportedLangs)
			{
				var pane = Pane();
				pane.ChangeLanguage(id);
				GameStart.Run(0.1f);
				Assert.Equal(id, StringManager.currentLangId);
				Assert.True(pane == null, "the scene was not reloaded for " + id);
				if (id == "de") Assert.Equal("Musik: an", StringManager.Get("options_music_on"));
			}
		}
		finally
		{
			Pane().ChangeLanguage("en");
			GameStart.Run(0.1f);
		}
		Assert.Equal(english, StringManager.Get("options_music_on"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void UnsupportedLanguageLeavesEnglish_ForcedEnglishKeptAfterReload()
	{
		GameStart.Ensure();
		string label = StringManager.Get("options_music_on");
		// An unsupported id keeps English, leaves the text unchanged and keeps the Menu scene
		// loaded.
		Pane().ChangeLanguage("xx");
		GameStart.Run(0.1f);
		Assert.Equal("en", StringManager.currentLangId);
		Assert.Equal(label, StringManager.Get("options_music_on"));
		Assert.Equal("Menu", Application.loadedLevelName);

		bool forced = StringManager.ForceEnglish;
		// each press reloads the scene, which takes the pane away
		Press(Pane(), "LanguageAction");
		// Loading between the two presses shows that the first toggle was stored, and the second
		// press brings the flag back.
		StringManager.Load();
		Assert.Equal(!forced, StringManager.ForceEnglish);
		Press(Pane(), "LanguageAction");
		Assert.Equal(forced, StringManager.ForceEnglish);
		Assert.Equal("en", StringManager.currentLangId);
	}
}
