/*
 * Loads and caches the GameSettings asset for a preset; with none given, the preset name comes
 * from the Configs/Preset text asset.
 */
using Shared.Utils;
using UnityEngine;

namespace DalleMex.GameSettings
{
	public static class GameSettingsLoader
	{
		public static Preset Preset { get; private set; }
		private static GameSettings _gameSettings;

		public static GameSettings Load(Preset preset = Preset.None)
		{
			if (preset == Preset.None)
			{
				preset = LoadPresetFromResources().ToEnum<Preset>();

				// Text that converts to None also falls back to Local.
				if (preset == Preset.None)
				{
					preset = Preset.Local;
				}
			}
			
			// Reloads only when the preset changes or nothing is cached.
			if (preset != Preset || _gameSettings == null)
			{
				Preset = preset;
				_gameSettings = Resources.Load<GameSettings>("Presets/" + Preset);
			}
			
			return _gameSettings;
		}

		private static string LoadPresetFromResources()
		{
			string preset = Resources.Load<TextAsset>("Configs/Preset").text;
			preset = preset.Trim();
			return preset;
		}
	}
}
