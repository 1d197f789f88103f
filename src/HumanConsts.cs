/// <summary>
/// Groups fixed string keys by use (status icon names, a sound name, an animation name and need
/// names) as constants in nested classes, so callers share one spelling of each key.
/// </summary>
public sealed class HumanConsts {
	#region Icon names
	public class IconNames {
		public const string iconStringCholera = "Cholera";
		public const string iconStringZZZ = "Zzz";
		public const string iconStringScared = "Scared";
		public const string iconStringBadMood = "BadMood";
		public const string iconStringRage = "Rage";
		public const string iconStringHomeless = "Homeless";
		public const string iconStringInjured = "Injured";
	}
	#endregion

	#region Sound files
	public class SoundFiles {
		public const string soundStringFlies = "flies";
	}
	#endregion

	#region Animations
	public class Animations {
		public const string deathByPunch = "death_by_punch";
	}
	#endregion

	#region Needs
	public class Needs {
		public const string mood = "mood";
		public const string religion = "religion";
	}
	#endregion
}
