/// <summary>
/// One publisher value, numbered zero; the enum holds no other.
/// </summary>
public enum Publisher {
	GarriTix
}
