/*
 * Writes and reads Player state as one JSON file in a fixed public folder; LoadPlayer returns null
 * when that file is missing or its text is not valid JSON.
 */
using UnityEngine;
using System.IO;
using System;

public class SaveSystem
{
    public static void SavePlayer (Player player)
    {
        // Passing false overwrites the whole file, so each save replaces the previous one.
        StreamWriter stream = new StreamWriter("C:/Users/Public/RizzMaker/player.rzz", false);

        PlayerData data = new PlayerData(player);

        stream.Write(JsonUtility.ToJson(data));
        stream.Close();
    }

    public static PlayerData LoadPlayer ()
    {
        string path = "C:/Users/Public/RizzMaker/player.rzz";
        if(File.Exists(path))
        {
            StreamReader stream = new StreamReader(path);

            string json = stream.ReadToEnd();

            stream.Close();

            PlayerData data;
            try
            {
                data = JsonUtility.FromJson<PlayerData>(json);
            }
            catch (ArgumentException)
            {
                data = null;
            }

            return data;
        }

        else
        {
            return null;
        }
    }
}
