/*
 * Flattens rows of LitJson data into strings, one per row, with values joined by colons in key
 * order. Values under the keys instanceID or ItemID are also gathered into their own list. Both
 * lists are local, so the only output is the log line for each row.
 */
using System;
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class useData : MonoBehaviour
{
    
    public void Awake()
    {
        

    }

    public void StoreDataAsStringData(JsonData[] jsonData, string sheetName)
    {
        List<string> rawDataList = new List<string>();
        List<string> instanceIDList = new List<string>();
        string rowData = string.Empty;
        string separator = ":";

        foreach (var data in jsonData)
        {
            rowData = string.Empty;

            foreach (var key in data.Keys)
            {
                if(key == "instanceID" || key == "ItemID")
                {
                    instanceIDList.Add(data[key].ToString());
                }
                rowData = rowData + data[key].ToString() + separator;
            }

            // Drops the final separator; on a row with no keys the length is 0 and this call
            // throws.
            rowData = rowData.Remove(rowData.Length - 1);

            rawDataList.Add(rowData);


            Debug.Log("COMPLETED RAW DATA : " + rowData);
        }
    }

    public void DoSomethingWithTheData(JsonData[] ssObjects, string sheetName, Action<bool> callback)
    {

    }


}
