/// <summary>
/// Token kinds; Thing_01 and Schop_02 are second names for Box and Ice, with the same numbers.
/// </summary>
public enum TipoToken {
	Bomb,
	Token,
	Box,
	Stone,
	Lava,
	Thing,
	Ice,
	Chest,
	Specials_Coringa,
	OnboardPowerUp01,
	OnboardPowerUp02a,
	OnboardPowerUp02b,
	OnboardPowerUp03,
	Thing_01 = Box,
	Schop_02 = Ice
}
