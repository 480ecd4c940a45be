/*
 * A welcome popup for a hero. Show instantiates the map character prefab for hero numbers 1 to 5
 * as a child of this form. It then sets a localized welcome text, replacing "%player_name" with
 * the player's saved name, and opens the dialog.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;

public class formNewHero : MonoBehaviour
{
    public TextMeshProUGUI label;

    void Start()
    {

    }

    void Update()
    {

    }

	public void Show(int _Hero)
    {
        GameObject Hero = null;

		switch(_Hero)
		{
		case 1:
                Hero = (GameObject)Instantiate(Resources.Load("Characters/Map/Knight"));
			break;
		case 2:
                Hero = (GameObject)Instantiate(Resources.Load("Characters/Map/Archer"));
			break;
		case 3:
                Hero = (GameObject)Instantiate(Resources.Load("Characters/Map/Dwarf"));
			break;
		case 4:
                Hero = (GameObject)Instantiate(Resources.Load("Characters/Map/Sorceress"));
			break;
		case 5:
                Hero = (GameObject)Instantiate(Resources.Load("Characters/Map/Warrior"));
			break;
		}

		Hero.transform.SetParent(this.transform);
		Hero.gameObject.SetActive(true);

        // Builds the term key from the number, so hero 3 gives "hero_03_welcome".
        label.text = LocalizationManager.GetTermTranslation("hero_0" + _Hero + "_welcome");
        label.text = label.text.Replace("%player_name", Main.main.player.SaveData.Name);

        Dialogs.ShowDialog(this.gameObject);
    }
}
