/*
 * Reads files kept under Application.persistentDataPath, giving either their MD5 or their whole
 * text.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Lower-case hex MD5 of a file under the persistent data folder.
    /// </summary>
    public static string Md5File(string filename)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(Path.Combine(Application.persistentDataPath, filename)))
        {
            byte[] hash = md5.ComputeHash(stream);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // "x2" writes two lower-case hex digits per byte, so the 16-byte hash becomes 32
            // characters; a byte of 10 becomes "0a".
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    public static string GetPersistentDataFromFile(string filename)
    {
        // The file is read whole into one string.
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, filename));
    }
}
