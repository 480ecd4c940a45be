/// <summary>
/// Board speeds read from a level file: how fast tokens fall and fade out, per second.
/// </summary>
[System.Serializable]
public class BoardConfiguration {
	public float QuedaSpeed;
	public float FadeOutSpeed;
}
