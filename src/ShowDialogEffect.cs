/// <summary>
/// Two ways to show a dialog, Move (zero) and Fade (one).
/// </summary>
public enum ShowDialogEffect {
	Move,
	Fade
}
