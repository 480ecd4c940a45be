/// <summary>
/// The four directions a hint arrow can point: up, down, left, right.
/// </summary>
public enum HintArrowDirection {
	Up,
	Down,
	Left,
	Right
}
