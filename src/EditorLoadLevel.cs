/*
 * Fills the load dialog with one button per saved level file each time it is enabled, highlighting
 * the board's current level.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using TMPro;

public class EditorLoadLevel : MonoBehaviour
{
	public GameObject Buttons;
	public Sprite base_blue;
	public Sprite base_yellow;
	public Sprite base_black;

    void OnEnable()
	{
		foreach (Transform trb in Buttons.GetComponentsInChildren<Transform>())
		{
			// GetComponentsInChildren also returns the container itself, so it is kept by its
			// name.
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

		Debug.Log (path);

		DirectoryInfo dirInfo = new DirectoryInfo(path);
		FileInfo[] info = dirInfo.GetFiles("*.txt");
	
		int x = -200, y = 235;

		foreach (FileInfo f in info)
		{
			GameObject btn = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_LoadLevelButton"));
			btn.transform.parent = Buttons.transform;
			btn.transform.localPosition = new Vector3(x,y,0);
		
			string filename = Path.GetFileNameWithoutExtension(f.Name);

			btn.GetComponent<UnityEngine.UI.Image>().sprite = base_blue;

			// The comparison pads the level to three digits, so level 7 matches file 007.
			if (Board.board.Info.Level.ToString("000") == filename)
			{
				btn.GetComponent<UnityEngine.UI.Image>().sprite = base_yellow;
			}

			// The button takes the file's name so that ButtonSaveLoad can parse it as the level
			// number.
			btn.name = filename;
			btn.GetComponentInChildren<TextMeshPro>().text = filename;

			x += 38;

			// x runs from -200 through 180, so eleven buttons fit in a row before wrapping 30
			// units lower.
			if (x > 200)
			{
				x = -200;
				y -= 30;
			}

			Debug.Log(f.FullName);
		}
	}
}
