/*
 * Copies one field of the current player's save data, chosen by Info, into a TextMeshPro label
 * every frame.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public enum PlayerLabelInfo {
	Level,
	LevelFormatted,
	Score,
	Gold
}

public class PlayerLabel : MonoBehaviour {

	public PlayerLabelInfo Info;

	private TextMeshPro label;
	public string LevelText;
	
	void Start() {
		label = gameObject.GetComponent<TextMeshPro>();
		// The translated level term is read once here and used by LevelFormatted as a format
		// string.
		LevelText = LocalizationManager.GetTermTranslation("level");
	}
	
	// Update is called once per frame
	void Update () {
		switch (Info) {
			case PlayerLabelInfo.Level:
				label.text = Main.main.player.SaveData.Level.ToString();
				break;
			case PlayerLabelInfo.LevelFormatted:
				// SetText substitutes the level number into LevelText's placeholder.
				label.SetText(LevelText, Main.main.player.SaveData.Level);
				break;
			case PlayerLabelInfo.Score:
				label.text = Main.main.player.SaveData.Score.ToString();
				break;
			case PlayerLabelInfo.Gold:
				label.text = Main.main.player.SaveData.Coin.ToString();
				break;
			default:
				// Any Info value outside the four cases throws, and does so on every frame.
				throw new System.ArgumentOutOfRangeException();
		}
	}
}
