/*
 * Holds the lowercase string keys that name each platform, plus NONE for no platform.
 */
namespace DrariRel {
	/// <summary>
	/// Platform key constants.
	/// </summary>
	public static class PlatformKey {
		public const string OCULUS = "oculus";
		public const string PLAYSTATION4 = "playstation4";
		public const string STEAM = "steam";
		public const string XBOXONE = "xboxone";
		public const string NONE = "none";
		public const string SWITCH = "switch";
		public const string DISCORD = "discord";
		/// <summary>
		/// The value is "gog", not a lowercase form of the constant's name.
		/// </summary>
		public const string GALAXY = "gog";
		public const string ANDROID = "android";
		public const string IOS = "ios";
		public const string GAMECORE = "gamecore";
	}
}
