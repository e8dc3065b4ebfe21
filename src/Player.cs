/*
 * Holds the launcher's saved state; on first run it creates the save folder and a default save,
 * then in both cases starts the Launcher's version check.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    Launcher _launcher;
    public GameObject Target;

    public string Version_Launcher;
    public bool New_Launcher;
    public string Initial_Path;

    void Start()
    {
        _launcher = Target.GetComponent<Launcher>();

        //GET PLAYER
        string path = "C:/Users/Public/RizzMaker";

        //Se il path non esiste check version
        if (!System.IO.Directory.Exists(path))
        {
            // The folder must exist before SavePlayer, whose StreamWriter does not create
            // directories.
            System.IO.Directory.CreateDirectory(path);

            //SETTA DATA
            Version_Launcher = "0.0.1";
            New_Launcher = false;
            SavePlayer();

            _launcher.AfterStart();
        }

        else
        {
            _launcher.AfterStart();
        }
    }


    public void SavePlayer()
    {
        SaveSystem.SavePlayer(this);
    }

    public void LoadPlayer()
    {
        PlayerData data = SaveSystem.LoadPlayer();

        if (data == null)
        {
            // With no save or unreadable JSON, the fields keep their current values.
            return;
        }

        Version_Launcher = data.Version_Launcher;
        New_Launcher = data.New_Launcher;
        Initial_Path = data.Initial_Path;
    }
}
