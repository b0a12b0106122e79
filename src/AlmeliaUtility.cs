/*
 * Static helpers used across the game: turning string IDs into integers, a fixed language code, a
 * string hash, frame-rate aware smoothing toward a moving target, and reading or incrementing the
 * integer "version" field of DataVersion.json under ./AssetBundles/<platform name>. The two file
 * methods each build the same path and open the file on their own, so either can be called first;
 * IncreaseDataVersionFile reads the value, then rewrites the whole file.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class AlmeliaUtility
{
	private static int _currentPlaneIndex = -1;

	/// <summary>
	/// Removes every letter and underscore and parses what is left, so "a1b2" becomes "12" and
	/// gives 12; any parse failure, including overflow, gives 0.
	/// </summary>
	public static int ConvertToInt(string strID)
	{
		int iEntityID = 0;
        string[] parts = System.Text.RegularExpressions.Regex.Split(strID, "[a-zA-Z_]");
        string digits = string.Join(string.Empty, parts);
        try
        {
            iEntityID = System.Convert.ToInt32(digits);
        }
        catch (System.Exception)
        {
            iEntityID = 0;
        }
		return iEntityID;
	}

    /// <summary>
    /// The argument is ignored; every call returns "EN".
    /// </summary>
    public static string ConvertToLangID(int iLocalisationID)
    {
        return "EN";
    }

	/// <summary>
	/// Gives 0 for null, otherwise the string's GetHashCode value.
	/// </summary>
	public static int ConvertUIDToCRC32(string strUID)
	{
		if(strUID == null)
			return 0;
		return  strUID.GetHashCode();
	}

	/// <summary>
	/// Frame-rate aware exponential approach toward a target that itself moves. t scales with
	/// deltaTime; with a zero deltaTime or zero speed the follower stays where it was.
	/// </summary>
	public static Vector3 SmoothApproach( Vector3 pastPosition, Vector3 pastTargetPosition, Vector3 targetPosition, float speed)
	{
		float t = Time.deltaTime * speed;
		if (t == 0f)
			return pastPosition;
		// v is the target's movement per unit of t; the formula follows a target moving linearly,
		// and when the target is still (v is zero) it reduces to target + (past - target) * e^-t,
		// so with t = 1 the follower closes about 63% of the gap.
		Vector3 v = ( targetPosition - pastTargetPosition ) / t;
		Vector3 f = pastPosition - pastTargetPosition + v;
		return targetPosition - v + f * Mathf.Exp(-t);
	}    

    public static bool LoadDataVersionFile(ref int dataVersion)
    {
        string url = "./AssetBundles/" + AssetBundles.Utility.GetPlatformName() + "/" + "DataVersion.json";

        // In the Windows editor the separators are switched to backslashes before the FileInfo is
        // built.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            url = url.Replace("/", "\\");
        }

        FileInfo fileInfo = new FileInfo(url);
        Debug.Log(url);

        // Only the first 2048 bytes of the file are read, so the JSON must fit in that many bytes.
        int MaxDataSize = 2048;
        byte[] data = new byte[MaxDataSize];

        FileStream fs = fileInfo.OpenRead();
        fs.Read(data, 0, MaxDataSize);
        fs.Close();
        string jsonString = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        object jsonObject = Zaltavik.Json.Deserialize(jsonString);
        Dictionary<string, object> jsonDictionary = jsonObject as Dictionary<string, object>;
        // Throws if the file does not parse to an object or lacks a "version" key.
        dataVersion = System.Convert.ToInt32(jsonDictionary["version"]);

        // Returns true whenever it finishes; a missing file or a bad parse surfaces as an
        // exception.
        return true;
    }

    public static bool IncreaseDataVersionFile()
    {
        string url = "./AssetBundles/" + AssetBundles.Utility.GetPlatformName() + "/" + "DataVersion.json";

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            url = url.Replace("/", "\\");
        }

        FileInfo fileInfo = new FileInfo(url);
        Debug.Log(url);

        int MaxDataSize = 2048;
        byte[] data = new byte[MaxDataSize];

        FileStream fs = fileInfo.OpenRead();
        fs.Read(data, 0, MaxDataSize);
        fs.Close();

        string jsonString = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
        object jsonObject = Zaltavik.Json.Deserialize(jsonString);
        Dictionary<string, object> jsonDictionary = jsonObject as Dictionary<string, object>;
        // The value is read, raised by one and re-serialized, so a stored 7 is written back as 8.
        int version = System.Convert.ToInt32(jsonDictionary["version"]);
        jsonDictionary["version"] = version + 1;
        string newJsonString = Zaltavik.Json.Serialize(jsonDictionary);

        byte[] newData = System.Text.Encoding.ASCII.GetBytes(newJsonString);

        // Create truncates, so no old bytes remain after a shorter new JSON.
        fs = fileInfo.Create();
        fs.Seek(0, SeekOrigin.Begin);
        fs.Write(newData, 0, newData.Length);
        fs.Close();

        return true;
    }
}
