/*
 * Fills the save dialog with slots for levels 1 to 100 each time it is enabled, marking slots that
 * already have a file and the current level.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using TMPro;

public class EditorSaveLevel : MonoBehaviour
{
	public GameObject Buttons;
	public Sprite base_blue;
	public Sprite base_yellow;
	public Sprite base_black;

    void OnEnable()
	{
		foreach (Transform trb in Buttons.GetComponentsInChildren<Transform>())
		{
			if (trb.name != "Buttons")
			{
				Destroy(trb.gameObject);
			}
		}

		string path = Path.Combine(Main.main.MainConfig.SaveFolder,"levels/");

		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		int x = -200, y = 235;

		for (int i = 1; i <= 100; i++)
		{
			GameObject btn = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_SaveLevelButton"));
			btn.transform.parent = Buttons.transform;
			btn.transform.localPosition = new Vector3(x,y,0);

			// Existing files turn blue, and the current level turns yellow over that; other slots
			// keep the prefab's sprite.
			if (File.Exists(path + ( i < 10 ? "00" : i < 100 ? "0" : string.Empty ) + i + ".txt"))
			{
				btn.GetComponent<UnityEngine.UI.Image>().sprite = base_blue;
			}


			if (Board.board.Info.Level == i)
			{
				btn.GetComponent<UnityEngine.UI.Image>().sprite = base_yellow;
			}

			// Names are unpadded numbers, which ButtonSaveLoad.SaveOk parses; at eleven per row,
			// the 100 slots take ten rows.
			btn.name = i.ToString();
			btn.GetComponentInChildren<TextMeshPro>().text = i.ToString();

			x += 38;
			
			if (x > 200)
			{
				x = -200;
				y -= 30;
			}
		}
	}
}
