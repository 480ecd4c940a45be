/// <summary>
/// Seven values, Peasant_01 (zero) through Peasant_06 (six), as named.
/// </summary>
public enum Personagem {
	Peasant_01,
	Peasant_02,
	Peasant_03a,
	Peasant_03b,
	Peasant_04,
	Peasant_05,
	Peasant_06
}
