/// <summary>
/// Set by Main when Escape or Return is pressed and no open dialog has a button to take it.
/// </summary>
public static class ReturnEscapeEvent {
	public static bool EscapePressed;
	public static bool OkPressed;
}
