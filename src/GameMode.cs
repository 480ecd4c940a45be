/// <summary>
/// Four game modes, numbered zero to three in the order listed.
/// </summary>
public enum GameMode {
	gmRelaxed,
	gmChallenge,
	gmNormal,
	gmTimeMatch
}
