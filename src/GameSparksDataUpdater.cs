/*
 * Uploads local JSON data tables to GameSparks one at a time. UpdateAll starts a coroutine that
 * reads each .json file in the project's DataTable folder. It keeps only files whose name without
 * extension appears in tableList, and sends each kept file as a log event, waiting for the
 * response before moving on.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameSparksDataUpdater : MonoBehaviour
{

    [SerializeField]
    private List<string> tableList;


    public void UpdateAll()
    {
        StartCoroutine(UpdateAllDataTable());
    }

    IEnumerator UpdateAllDataTable()
    {
        string path = Application.dataPath + "/DataTable";
        DirectoryInfo dirInfo = new DirectoryInfo(path);
        FileInfo[] files = dirInfo.GetFiles("*.json");

        foreach (FileInfo file in files)
        {
            var myFile = file.OpenRead();

            StreamReader sReader = new StreamReader(myFile);

            string sDataValue = sReader.ReadToEnd();
            sReader.Close();

            string tableName = Path.GetFileNameWithoutExtension(file.Name);

            // An unlisted name makes Find return null, so that file is read but not uploaded.
            string found = tableList.Find(x => x == tableName);
            if (!string.IsNullOrEmpty(found))
            {
                LogUtil.Info("[SSLog] Uploading table:" + tableName);
                yield return SendRequest(tableName, sDataValue);
            }
        }

        yield return null;
    }
    
    IEnumerator SendRequest(string tableName,string jsonData)
    {
        bool done = false;
        
        new LogEventRequest().SetEventKey("CC_UpdateDataTable").SetEventAttribute("data", jsonData).SetEventAttribute("tableName", tableName).Send((response) => {
            if (!response.HasErrors)
            {

            }
            else
            {
                LogUtil.Error("[SSLog] Upload of table " + tableName + " failed: " + response.Errors.JSON.ToString(), null);
            }
            done = true;
        });
        // Holds the coroutine until the response callback sets done, on error as well as on
        // success, so only one upload is in flight at a time.
        yield return new WaitUntil(() => true == done);
    }

}
