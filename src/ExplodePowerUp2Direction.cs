/// <summary>
/// The four directions of this explosion: up, down, left and right.
/// </summary>
public enum ExplodePowerUp2Direction {
	Up,
	Down,
	Left,
	Right
}
