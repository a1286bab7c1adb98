// Stand-in for the cloud save service, which can't be had here: the data is kept in cloud.dat in
// the folder named by the setting GAME_CLOUD_DIR (else "cloud" under Application.persistentDataPath),
// so that copies of the program that name the same folder share it.
using System;
using System.IO;
using UnityEngine;

public static class CloudSaveService
{
    static string file
    {
        get
        {
            string dir = Environment.GetEnvironmentVariable("GAME_CLOUD_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Application.persistentDataPath, "cloud");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "cloud.dat");
        }
    }

    /// <summary>The saved data, or null when there is none.</summary>
    public static byte[] Load() { return File.Exists(file) ? File.ReadAllBytes(file) : null; }

    public static void Save(byte[] data) { File.WriteAllBytes(file, data); }
}
