/*
 * Drives a self-updating launcher. It compares the installed version with a version string fetched
 * over HTTP. If they match, it shows the game button. If not, and the user starts a download, it
 * unpacks the new build into a temporary folder, saves a flag, runs a batch file and quits. On the
 * next start, ControlVersion sees that flag, copies the current folder tree into the saved install
 * path and runs a second batch file. State passes between runs only through the Player fields
 * saved by SaveSystem, and Player.Start must call AfterStart to begin the check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

public class Launcher : MonoBehaviour
{
    [Header("EXTRA")]
    private Player _player;
    public GameObject Target;

    [Header("Launcher")]
    public string Version_Url = "URL_DEL_FILE_VERSIONE";
    public string Download_Url = "URL_DEI_FILE_PROGRAMMA";
    public string Temp_Path = "URL_DEL_TEMP_FILES";
    private string Latest_Version;
    public Slider Progress_Bar;
    public Text Kb;
    public GameObject New_Version;
    public Transform Loading;
    /// <summary>
    /// True while an update is offered or downloading; it switches the status text and makes Update
    /// spin the Loading icon.
    /// </summary>
    bool Start_Loading;
    public Text Launcher_Version;
    public GameObject Button_Games;

    [Header("Extra Link")]
    public string Web_Site;
    public string News_1;
    public string News_2;
    public string Social_1;
    public string Social_2;
    public string Social_3;


    void Start()
    {
        Screen.SetResolution(1920, 1080, false);

        _player = Target.GetComponent<Player>();

    }

    public void AfterStart()
    {
        StartCoroutine(ControlVersion());
    }


    void Update()
    {
        if(Start_Loading)
        {
            Kb.text = "Download Patch : " + Progress_Bar.value + " %";
        }

        else
        {
            Kb.text = "Current Version";
        }

        if (Start_Loading)
        {
            // Turns one degree per frame, so the spin speed follows the frame rate.
            Loading.transform.rotation *= Quaternion.Euler(0, 0, -1);
        }

        Launcher_Version.text = _player.Version_Launcher;

    }

    IEnumerator ControlVersion()
    {

        // Player.Start may run before this object's Start, so this short wait lets Start assign
        // _player before it is used here.
        yield return new WaitForSeconds(0.1f);

        _player.LoadPlayer();

        //Se il launcher nuovo esiste si copia nella Path giusta
        if (_player.New_Launcher == true)
        {
            
            // COPIA E INCOLLO
            string source_dir = Directory.GetCurrentDirectory();

            if (!Directory.Exists(_player.Initial_Path))
            {
                Directory.CreateDirectory(_player.Initial_Path);
            }

            foreach (string file in Directory.GetFiles(source_dir))
            {
                string destFile = Path.Combine(_player.Initial_Path, Path.GetFileName(file));
                File.Copy(file, destFile, true);
            }

            // Folders are created first so the recursive copy below has every destination
            // directory; each path is remapped by swapping the source prefix for Initial_Path.
            foreach (string dir in Directory.GetDirectories(source_dir, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dir.Replace(source_dir, _player.Initial_Path));
            }

            foreach (string newPath in Directory.GetFiles(source_dir, "*.*", SearchOption.AllDirectories))
            {
                File.Copy(newPath, newPath.Replace(source_dir, _player.Initial_Path), true);
            }

            // Cleared and saved before quitting so the next start runs the version check instead
            // of copying again.
            _player.New_Launcher = false;
            _player.SavePlayer();

            Process.Start(Path.Combine(_player.Initial_Path, "RMLauncher.bat"));
            Application.Quit();

        }

        else
        {
            //Si elimina la cartella temporanea
            if (Directory.Exists(Temp_Path))
            {
                // Removes leftovers from an earlier download, because the two-argument
                // ExtractToDirectory throws when a file it extracts already exists.
                Directory.Delete(Temp_Path, true);
            }

            //Si controlla la versione
            StartCoroutine(CheckVersion());
        }

    }

    //CONTROLLA LA VERSIONE
    IEnumerator CheckVersion()
    {
        using UnityWebRequest versionRequest = UnityWebRequest.Get(Version_Url);
        yield return versionRequest.SendWebRequest();
        // Trimmed so a trailing newline in the fetched text, as in "1.2\n", still equals "1.2";
        // the test below is plain inequality, so any differing string, an older one included,
        // offers an update.
        Latest_Version = versionRequest.downloadHandler.text.Trim();

        //Se la versione è diversa fai partire l'installazione
        if (versionRequest.result == UnityWebRequest.Result.Success && Latest_Version != _player.Version_Launcher)
        {

            New_Version.SetActive(true);
            Start_Loading = true;

        }

        //Sennò fai partire il programma
        else
        {
            // Also reached when the request fails, so a network error still lets the user start
            // the game.
            Start_Loading = false;
            Button_Games.SetActive(true);
        }
    }

    //FA PARTIRE LA DOWNLOAD DALLA LAUNCHER
    public void StartDownload()
    {

        Loading.gameObject.SetActive(true);
        StartCoroutine(DownloadAndUpdate());

    }



    //INSTALLA IL PATCH
    IEnumerator DownloadAndUpdate()
    {
        Directory.CreateDirectory(Temp_Path);
        using UnityWebRequest downloadRequest = UnityWebRequest.Get(Download_Url);
        string zipFilePath = Path.Combine(Temp_Path, "RizzMaker-Test.zip");
        downloadRequest.downloadHandler = new DownloadHandlerFile(zipFilePath);

        yield return downloadRequest.SendWebRequest();
        if (downloadRequest.result != UnityWebRequest.Result.Success)
        {
            // On failure the spinner hides and nothing is saved, so the update offer stays open
            // for another try.
            Loading.gameObject.SetActive(false);
            yield break;
        }

        // The outer archive must hold a folder whose nested zips are unpacked below; if one is
        // missing, ExtractToDirectory throws and the coroutine stops before anything is saved.
        ZipFile.ExtractToDirectory(Temp_Path + "/RizzMaker-Test.zip", Temp_Path);

        //Creo Url delle varie cartelle
        string Url_Folder = Temp_Path + "/RizzMaker-Test";
        string Url_Folder2 = Temp_Path + "/RizzMaker-Test/RizzMakerProgram_Data";

        //Unzip RizzMaker-Test
        ZipFile.ExtractToDirectory(Url_Folder + "/UnityDll.zip", Url_Folder);
        File.Delete(Url_Folder + "/UnityDll.zip");

        //Unzip di ResS
        ZipFile.ExtractToDirectory(Url_Folder2 + "/sharedassets0.assets.resS.zip", Url_Folder2);
        File.Delete(Url_Folder2 + "/sharedassets0.assets.resS.zip");

        //Fai partire la cancellazione dei file e applica la modifica al launcher
        _player.Initial_Path = Directory.GetCurrentDirectory();
        _player.New_Launcher = true;
        _player.Version_Launcher = Latest_Version;
        _player.SavePlayer();

        Process.Start(_player.Initial_Path + "/DeleteFiles.bat");
        Application.Quit();
    }

    //APRI LINK
    public void WebSite()
    {
        // Each link method opens one configured address with Application.OpenURL.
        Application.OpenURL(Web_Site);
    }
    public void News1()
    {
        Application.OpenURL(News_1);
    }
    public void News2()
    {
        Application.OpenURL(News_2);
    }
    public void Facebook()
    {
        Application.OpenURL(Social_1);
    }
    public void Discord()
    {
        Application.OpenURL(Social_2);
    }
    public void Youtube()
    {
        Application.OpenURL(Social_3);
    }
}
