/*
 * Holds build settings and does the save-file, language and shared-prefab work that Main calls
 * into. Awake sets the save folder and the build label. Load fills Main.main.SaveData in place
 * from a BSON file, applies display and volume settings, and picks the interface language, either
 * from an external table in StreamingAssets or from the saved or fixed language. LoadPrefabs later
 * creates the options, quit, extras and cursor objects under the canvas, and SaveGame writes
 * SaveData back to the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using I2.Loc;
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class MainConfig : MonoBehaviour
{
	[Header("Editor")]
	public Canvas Canvas;
	public TMPro.TextMeshProUGUI BuildVersion;
	public bool ShowBuildVersion;
	
	public Image Black;

	[Header("Config")]
	public bool CheatMode;
	public bool Demo;
	public bool ExternalTranslation;
    public GameLanguage GameLanguage;
	public Publisher Publisher;
	public bool LevelEditor;

	[Header("Runtime")]
	public string SaveFolder;
	public bool SaveLogs;
	public bool ExternalLevels = true;
	
	[Header("Sprites")]
	public List<Sprite> GameSprites = new List<Sprite>();

	public void Awake()
	{
		GetSaveFolder();
        BuildVersion.text = string.Format("Build {0} Version {1} - Publisher: {2}", Main.VersionDate, Main.Version, Publisher.ToString());
        BuildVersion.gameObject.SetActive(ShowBuildVersion);
    }

	private void Start()
	{
		// Development builds always turn on the cheat keys, whatever the Inspector value.
		if (Debug.isDebugBuild)
		{
			CheatMode = true;
		}
		
		Analytics.CustomEvent("Game Started", new Dictionary<string, object>
		{
			{"Publisher", Publisher.ToString()}
		});
	}

	private void Update()
	{
		if (CheatMode)
		{
			if (Input.GetKeyDown(KeyCode.F5))
			{
				// F5 switches between normal and five-times speed; any timeScale other than 1,
				// including 0, goes back to 1.
				Time.timeScale = Time.timeScale == 1 ? 5 : 1;
			}
			if (Input.GetKeyDown(KeyCode.G) && Main.main.player != null)
            {
                Main.main.player.SaveData.Coin += 1000;
            }
		}
		// Ctrl+Alt+V or B toggles the build label; Ctrl+Alt+S opens the save folder through the
		// operating system.
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
		{
			if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B))
			{
				BuildVersion.gameObject.SetActive(!BuildVersion.gameObject.activeSelf);
			}
		}
		
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
		{
            Application.OpenURL(SaveFolder);
        }
	}

	/// <summary>
	/// Returns true only when ExternalTranslation is set, after replacing the first localization
	/// source with the file chosen by GameLanguage; Load then skips ConfiguraGameLanguage.
	/// </summary>
	public bool CheckExternalTranslation()
	{
		Debug.Log(I2.Loc.LocalizationManager.CurrentLanguage);
		if (ExternalTranslation)
		{
			string s = string.Empty;
			
			switch (GameLanguage)
			{
				case GameLanguage.AutoDetect:
					s = File.ReadAllText(Application.streamingAssetsPath + "/lang.csv");
					break;
				case GameLanguage.English:
					s = File.ReadAllText(Application.streamingAssetsPath + "/en.csv");
					break;
				case GameLanguage.French:
					s = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/fr.txt", Encoding.UTF8);
					break;
				case GameLanguage.German:
					s = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/de.txt", Encoding.UTF8);
					break;
				case GameLanguage.Portuguese:
					s = File.ReadAllText(Application.streamingAssetsPath + "/br.txt");
					break;
				case GameLanguage.Spanish:
					s = File.ReadAllText(Application.streamingAssetsPath + "/es.txt");
					break;
				case GameLanguage.Italian:
					s = File.ReadAllText(Application.streamingAssetsPath + "/it.txt");
					break;
				case GameLanguage.Dutch:
					s = File.ReadAllText(Application.streamingAssetsPath + "/nl.txt");
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Replace mode with tab as the separator, so each file is read as tab-separated,
			// including the ones named .csv.
			LocalizationManager.Sources[0].Import_CSV(string.Empty, s, eSpreadsheetUpdateMode.Replace, '\t');
			// The language comes from the imported data, not from the save: the first language of
			// the file becomes current.
			LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[0].Name;
			LocalizationManager.LocalizeAll(false);

			return true;
		}
		return false;
	}

	/// <summary>
	/// Fills an empty saved language from the system language name, then lets a fixed GameLanguage
	/// override it; AutoDetect keeps the saved or system value. The result is used as the I2
	/// language name, hence forms such as "German (Standard)".
	/// </summary>
	public void ConfiguraGameLanguage()
	{
		if (Main.main.SaveData.GameLanguage == string.Empty)
		{
			Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
		}
		
		switch (GameLanguage)
		{
			case GameLanguage.AutoDetect:
				break;
			case GameLanguage.English:
				Main.main.SaveData.GameLanguage = "English";
				break;
			case GameLanguage.French:
				Main.main.SaveData.GameLanguage = "French";
				break;
			case GameLanguage.German:
				Main.main.SaveData.GameLanguage = "German (Standard)";
				break;
			case GameLanguage.Portuguese:
				Main.main.SaveData.GameLanguage = "Portuguese";
				break;
			case GameLanguage.Spanish:
				Main.main.SaveData.GameLanguage = "Spanish";
				break;
			case GameLanguage.Italian:
				Main.main.SaveData.GameLanguage = "Italian";
				break;
			case GameLanguage.Dutch:
				Main.main.SaveData.GameLanguage = "Dutch";
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		I2.Loc.LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
	}
    
    
	public void LoadPrefabs()
	{
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			Main.main.formOptions = ((GameObject) Instantiate(Resources.Load("Prefabs/formOptions"))).GetComponent<Dialog>();
		}
		else
		{
			Main.main.formOptions = ((GameObject) Instantiate(Resources.Load("Prefabs/formOptions"))).GetComponent<Dialog>();
		}

	    // Each dialog is parented to this Canvas and opened later through Dialogs.ShowDialog.
	    Main.main.formOptions.transform.SetParent(Canvas.transform);
		Main.main.formOptions.gameObject.SetActive(false);
		
		
		
		Debug.Log("Starting Form Quit Game...");
		Main.main.formQuitGame = ((GameObject) Instantiate(Resources.Load("Prefabs/formQuitGame"))).GetComponent<Dialog>();
		Main.main.formQuitGame.transform.SetParent(Canvas.transform);
		
		
		Debug.Log("Starting Form Extras");

		// The publisher setting picks between the complete and the regular extras prefab.
		if (Publisher == Publisher.GarriTix)
		{
			Main.main.formExtras = ((GameObject) Instantiate(Resources.Load("Prefabs/formExtrasComplete"))).GetComponent<Dialog>();			
		}
		else
		{
			Main.main.formExtras = ((GameObject) Instantiate(Resources.Load("Prefabs/formExtras"))).GetComponent<Dialog>();
		}


        Main.main.formExtras.transform.SetParent(Canvas.transform);
		Main.main.formExtras.gameObject.SetActive(false);


	    Debug.Log("Starting Game Cursor...");
	    Main.main.GameCursor = ((GameObject) Instantiate(Resources.Load("Prefabs/Cursor"))).GetComponent<GameCursor>();
	    Main.main.GameCursor.transform.SetParent(Canvas.transform);
	    Main.main.GameCursor.transform.position = Vector3.zero;
		
		

		// The saved cursor setting can only be applied once GameCursor is assigned; making it the
		// last sibling draws it over the dialogs added above.
		Main.main.SetCustomCursor(Main.main.SaveData.CustomCursor); 
		Main.main.GameCursor.transform.SetAsLastSibling();
	}

	// Load Save
	public void Load()
	{

        Debug.Log("Load Game");
        Debug.Log("Persistet Data Path = " +  Main.main.MainConfig.SaveFolder);


	    // The save is a single save.dat in SaveFolder, so GetSaveFolder must have run first.
	    var fullFilePath = Path.Combine(Main.main.MainConfig.SaveFolder, "save.dat");

        if (File.Exists(fullFilePath))
        {
            using (FileStream dataStream = new FileStream(fullFilePath,FileMode.Open))
            {
                JsonSerializer serializer = new JsonSerializer();
                BsonReader bsonRead = new BsonReader(dataStream);
                // Populate writes into the existing SaveData object, so fields missing from the
                // file keep their current values.
                serializer.Populate(bsonRead, Main.main.SaveData);
            }



            // Reapplies loaded values: full screen goes to the display at once, while the volume
            // setters only store values for Main's FixedUpdate.
            Main.main.SetFullScreen(Main.main.SaveData.FullScreen);
            Main.main.SetMusicVolume(Main.main.SaveData.MusicVolume);
            Main.main.SetSFXVolume(Main.main.SaveData.SfxVolume); 
            
            //Remover Repetidos Temporario
            for (int i = Main.main.SaveData.playerList.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets RemoveAt run without shifting entries still to check.
                // Only neighbouring players with the same name are merged: names A, A, B, A leave
                // A, B, A.
                if (i > 0)
                {
                    if (Main.main.SaveData.playerList[i].SaveData.Name == Main.main.SaveData.playerList[i - 1].SaveData.Name)
                    {
                        Main.main.SaveData.playerList.RemoveAt(i);
                    }
                }
            }
        }
        else
        {
            // Without a save, the empty language makes ConfiguraGameLanguage use the system
            // language, and the game starts in full screen.
            Main.main.SaveData.GameLanguage = string.Empty;
            Main.main.SaveData.FullScreen = true;
            I2.Loc.LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
            Debug.Log("No Previous Game Found...");
        }

		if (!CheckExternalTranslation())
		{
            ConfiguraGameLanguage();
		}
    }

    public void SaveGame()
    {
		
	    // Nothing is written while there are no players, so an empty list never overwrites an
	    // existing save.
	    if (Main.main.SaveData.playerList.Count > 0)
	    {
            var stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            var fullFilePath = Path.Combine(Main.main.MainConfig.SaveFolder, "save.dat");
            
            var serializerSettings = new JsonSerializerSettings();
            // Vector2 and Vector3 values are written through these converters; FileMode.Create
            // truncates any older save.
            serializerSettings.Converters = new JsonConverter[] { new Vector2Converter(), new Vector3Converter() };

            using (var file = new FileStream(fullFilePath, FileMode.Create))
            {
                var serializer = JsonSerializer.Create(serializerSettings);
                using (var bson = new BsonWriter(file))
                {
                    serializer.Serialize(bson, Main.main.SaveData);
                }
                file.Close();
            }

            stopWatch.Stop();
            Debug.Log("Time taken Save Dat: " + stopWatch.Elapsed);
        }
    }

    //Get Save Folder
    public string GetSaveFolder()
	{
		// The folder is built under the roaming application-data path, and the parent and game
		// folders are created if missing; SaveFolder keeps its trailing separator.
		var userProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		SaveFolder = Path.Combine(userProfilePath, "GarriTix\\Age of Heroes - The Beginning\\");
		if (!Directory.Exists(Path.Combine(userProfilePath, "GarriTix")))
		{
			Directory.CreateDirectory(Path.Combine(userProfilePath, "GarriTix"));
		}

		if (!Directory.Exists(SaveFolder))
		{
			Directory.CreateDirectory(SaveFolder);
		}

		Debug.Log("Save Folder : " + SaveFolder);

		return SaveFolder;
	}

	//Sprites
	public Sprite getSprite(string spriteName)
	{
	    // Linear search returning the first sprite with that name; an unknown name logs a message
	    // and returns null.
	    for (var index = 0; index < GameSprites.Count; index++)
	    {
	        var sprite = GameSprites[index];
	        if (sprite.name == spriteName) return sprite;
	    }

	    Debug.Log("Sprite - " + spriteName + " not found!");

	    return null;
	}
}
