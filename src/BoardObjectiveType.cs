/// <summary>
/// Fourteen board objective kinds, numbered from zero in the order listed.
/// </summary>
public enum BoardObjectiveType {
	SpecialToken1,
	Token1,
	Token2,
	Token3,
	Token4,
	Token5,
	Chest,
	Ice,
	Crystal,
	Stone,
	Metal,
	Lava,
	Thing,
	Chain
}
