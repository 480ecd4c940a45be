/*
 * Opens the options dialog when the options button is released; Start wires the handler.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class formMenu : MonoBehaviour
{
    public tk2dUIItem btOptions;

    void Start()
    {
        btOptions.OnReleaseUIItem += Options;


    }

    void Options(tk2dUIItem obj)
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    void Update()
    {

    }
}
