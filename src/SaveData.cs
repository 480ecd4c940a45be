/*
 * Holds the data written to JSON: settings, the player list and the game language. The settings
 * have private copies kept out of JSON. Backup snapshots them, and Restore writes them back and
 * pushes each to Main so the running game matches again.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public bool CustomCursor = true;
    public bool FullScreen = true;
    public float MusicVolume = 0.7f;
    public float SfxVolume = 0.7f;

    //Configurações [Backup-Restore]
    [JsonIgnore]
    private bool _CustomCursor, _FullScreen, _ShowHelp;
    [JsonIgnore]
    private float _MusicVolume, _SfxVolume;

    public void Backup()
    {
        _FullScreen = FullScreen;
        _MusicVolume = MusicVolume;
        _SfxVolume = SfxVolume;
        _CustomCursor = CustomCursor;
    }

    public void Restore()
    {
        FullScreen = _FullScreen;
        MusicVolume = _MusicVolume;
        SfxVolume = _SfxVolume;
        CustomCursor = _CustomCursor;

        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }

    public int ActivePlayerIndex = -1;  
    public List<Player> playerList = new List<Player>();
    public string GameLanguage = "";

    /// <summary>
    /// Linear search comparing each player's SaveData.Name exactly; an empty list gives false.
    /// </summary>
    public bool TemPlayer(string text)
    {
        bool Result = false;

        foreach(var item in this.playerList)
        {
            if (item.SaveData.Name == text)
            {
                Result = true;
                break;
            }
        }

        return Result;
    }

}
