/*
 * Stores game settings as key=value lines in prefs.ini under the game's app-data path.
 * SaveSettings writes the current audio volumes, brightness, player id and fullscreen flag.
 * LoadSettings reads them back, or applies defaults and generates a new id when the file is
 * missing. Values are written and parsed with the invariant culture, so decimals round-trip across
 * locales. The state lives in AudioManager, Screen and the static fields here.
 */
using System.IO;
using System.Globalization;
using UnityEngine;
using Veltalia;

public class GameSettings
{
	public const string sfxVolumeKey = "sfxVolume";
	public const string bgmVolumeKey = "bgmVolume";
	public const string voiceVolumeKey = "voiceVolume";
	public const string brightnessKey = "brightness";
	public const string uuidKey = "uuid";
	public const string fullscreenKey = "fullscreen";
	
	public static int brightness = 128;
	public static string uuid = string.Empty;
	
	public static string SettingsFilePath {
		get {
			return Paths.GameAppDataPath + "prefs.ini";
		}
	}

	public static void SaveSettings()
	{
		// File.CreateText replaces any existing file, so every save rewrites all keys.
		StreamWriter writer = File.CreateText(SettingsFilePath);
		
		// Ambient volume has no key of its own; LoadSettings sets it from the sfx value.
		writer.WriteLine(sfxVolumeKey + "=" + AudioManager.SFXVolume.ToString(CultureInfo.InvariantCulture));
		writer.WriteLine(bgmVolumeKey + "=" + AudioManager.BGMVolume.ToString(CultureInfo.InvariantCulture));
		writer.WriteLine(voiceVolumeKey + "=" + AudioManager.VoiceVolume.ToString(CultureInfo.InvariantCulture));
		writer.WriteLine(brightnessKey + "=" + brightness.ToString(CultureInfo.InvariantCulture));
		writer.WriteLine(uuidKey + "=" + uuid.ToString(CultureInfo.InvariantCulture));
		writer.WriteLine(fullscreenKey + "=" + Screen.fullScreen.ToString(CultureInfo.InvariantCulture));

		writer.Close();
	}
	
	public static void LoadSettings()
	{
		if (!File.Exists(SettingsFilePath)) {
			Debug.LogWarning("Could not find prefs.ini, using default settings");
			// These defaults are not written to disk here, so a fresh id is generated on each load
			// until a save happens.
			AudioManager.SFXVolume = AudioManager.BGMVolume = AudioManager.VoiceVolume = AudioManager.AmbVolume = 0.7f;
			brightness = 128;
			uuid = GenerateUUID();
			Screen.fullScreen = true;
			return;
		}
		
		StreamReader reader = File.OpenText(SettingsFilePath);
		
		while (!reader.EndOfStream) {
			string curLine = reader.ReadLine();
			// A value containing '=' splits into more than two parts and the whole line is
			// skipped. A blank line gives one part and logs a warning.
			string[] pair = curLine.Split(new char[] {'='});
			if (pair.Length != 2) {
				Debug.LogWarning("Invalid line in prefs.ini: " + curLine);
				continue;
			}
			
			// Unknown keys are ignored without a warning, and a repeated key overwrites the
			// earlier value.
			switch (pair[0]) {
			case sfxVolumeKey:
				float sfxVolume;
				if (float.TryParse(pair[1], NumberStyles.Any, CultureInfo.InvariantCulture, out sfxVolume))
					AudioManager.SFXVolume = AudioManager.AmbVolume = sfxVolume;
				break;
			case bgmVolumeKey:
				float bgmVolume;
				if (float.TryParse(pair[1], NumberStyles.Any, CultureInfo.InvariantCulture, out bgmVolume))
					AudioManager.BGMVolume = bgmVolume;
				break;
			case voiceVolumeKey:
				float voiceVolume;
				if (float.TryParse(pair[1], NumberStyles.Any, CultureInfo.InvariantCulture, out voiceVolume))
					AudioManager.VoiceVolume = voiceVolume;
				break;
			case brightnessKey:
				// This local shadows the static field, hence the GameSettings qualification below.
				int brightness;
				if (int.TryParse(pair[1], NumberStyles.Any, CultureInfo.InvariantCulture, out brightness))
					GameSettings.brightness = brightness;
				break;
			case uuidKey:
				if (pair[1] != string.Empty) // can't actually ever be empty, so sanity check
					uuid = pair[1];
				break;
			case fullscreenKey:
				bool fullscreen;
				// Fullscreen is applied by resetting the resolution to NormalScreen's size with
				// the flag. An unparsable value leaves the current mode unchanged.
				if (bool.TryParse(pair[1], out fullscreen)) {
					Screen.SetResolution((int)Screenx.NormalScreen.width, (int)Screenx.NormalScreen.height, fullscreen);
					SystemGUI.CheckResolution();
				}
				break;
			}
		}

		reader.Close();
	}

	static string GenerateUUID()
	{
		return HogAnalytics.generatePlayerId();
	}
}
