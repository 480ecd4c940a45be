/// <summary>
/// Automatic detection (zero) first, then seven named game languages.
/// </summary>
public enum GameLanguage {
	AutoDetect,
	English,
	French,
	German,
	Portuguese,
	Spanish,
	Italian,
	Dutch
}
