/// <summary>
/// Five level power-ups, from Sword (zero) to Arrow (four).
/// </summary>
public enum LevelPowerUps {
	Sword,
	Mace,
	Hammer,
	Staff,
	Arrow
}
