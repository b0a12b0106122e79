using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using AssetBundles;
using Zaltavik;

public class GameDataLoader : MonoBehaviour {

    void Start () {

    }

    public IEnumerator InitializeAssetBundles()
    {
        // Ensures to download AssetBundle from server per platform
        {
            // edit this for Android / Windows / ios
            string srcUrl = "https://bundles.example/game/AssetBundleInternal/live/";
            // The platform folder must match the one the bundles were built for; only Android is
            // appended here.
            srcUrl += "Android";
            srcUrl += "/";
            AssetBundleManager.SetSourceAssetBundleURL(srcUrl);
        }

        // Set Log Mode
        AssetBundleManager.logMode = AssetBundleManager.LogMode.All;

        // Init AssetBundle Manifest via Request
        var requestInit = AssetBundleManager.Initialize();
        // Initialize can return null, in which case there is no manifest request to wait for.
        if (requestInit != null)
        {
            yield return StartCoroutine(requestInit);
        }

        yield return null;
    }

    IEnumerator LoadAll_Sample()
    {
        // Read one for counting
        List<cardArchetypes_Military> container = new List<cardArchetypes_Military>();
        // Read one for Passing
        List<cardArchetypes_Military> containerSomethingElse = new List<cardArchetypes_Military>();

        // Since each load clears its list first, container ends up holding only the entries from
        // whichever load into it ran last.
        IEnumerator[] allTasks = new[] {
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", containerSomethingElse),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container),
            LoadJSONFile<cardArchetypes_Military>("cardArchetypes_Military", container)
        };

        foreach (var task in allTasks)
        {
            yield return task;
        }
        Debug.Log("Done");
    }


    /// <summary>
    /// Converts the contents of an IDictionary to an Object
    /// </summary>
    public static T DictionaryToObject<T>(IDictionary<string, object> dict)
       where T : new()
    {
        // create the new object and get all properties

        T obj = new T();
        PropertyInfo[] properties = obj.GetType().GetProperties();

        // loop through each property, if the dictionary
        // contains a key with the same name then set it
        // to the value with the same key
        foreach (PropertyInfo property in properties)
        {
            // Keys match property names ignoring case, so "Name" and "name" both fill Name; if the
            // dictionary holds both spellings, the first one enumerated wins. Properties with no
            // matching key keep the values new T() gave them, and only public properties are
            // filled, never fields.
            if (dict.Any(x => x.Key.Equals(property.Name, StringComparison.InvariantCultureIgnoreCase)))
            {
                KeyValuePair<string, object> item = dict.First(x => x.Key.Equals(property.Name, StringComparison.InvariantCultureIgnoreCase));
                Type propertyType = obj.GetType().GetProperty(property.Name).PropertyType;
                Type targetType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
                // Generic property types, nullable ones included, take the raw value with no
                // conversion, so it must already be assignable to the property.
                if (propertyType.IsGenericType)
                {
                    obj.GetType().GetProperty(property.Name).SetValue(obj, item.Value, null);
                }
                else
                {
                    // Other types go through Convert.ChangeType, so a whole number parsed as a
                    // long can fill an int property; a value that isn't convertible or doesn't fit
                    // throws.
                    object safeValue = (item.Value == null) ? null : Convert.ChangeType(item.Value, targetType);
                    obj.GetType().GetProperty(property.Name).SetValue(obj, safeValue, null);
                }
            }
        }
        return obj;
    }

    /// <summary>
    /// Creates a dictionary from an object
    /// </summary>
    public static Dictionary<string, object> ObjectToDictionary(object objectToConvert)
    {
        // Our new dictionary
        Dictionary<string, object> dict = new Dictionary<string, object>();

        // get all properties on the object
        PropertyInfo[] properties = objectToConvert.GetType().GetProperties();

        // loop through each property and add it to the dictionary
        foreach (PropertyInfo property in properties)
        {
            object value = property.GetValue(objectToConvert, null);

            // Only a value whose runtime type is exactly List<object> is converted; other list
            // types are stored as they are.
            if (value is List<object>)
            {
                List<object> list = ObjectToList(value);
                dict.Add(property.Name, list);
            }
            else
            {
                dict.Add(property.Name, value);
            }
        }
        return dict;
    }

    /// <summary>
    /// Copies all of the Properties from objFrom to objTo.
    /// This requires the objects be of all the same class
    /// </summary>
    public static void CopyObject(object objTo, object objFrom)
    {
        // fetch the properties
        PropertyInfo[] properties = objFrom.GetType().GetProperties();
        foreach (PropertyInfo property in properties)
        {
            // find it in the target object
            PropertyInfo toProperty = objTo.GetType().GetProperty(property.Name);
            // found it in target, set it's value accordingly
            if (toProperty != null)
            {
                toProperty.SetValue(objTo, property.GetValue(objFrom, null), null);
            }
        }
    }

    /// <summary>
    /// Copies all of the Values from dictFrom to objTo.
    /// </summary>
    public static void CopyObject(object objTo, IDictionary<string, object> dictFrom)
    {
        // Unlike DictionaryToObject, names must match exactly in case and values are not
        // converted, so each value must already fit its property.
        foreach (PropertyInfo property in objTo.GetType().GetProperties())
        {
            if (dictFrom.ContainsKey(property.Name))
            {
               property.SetValue(objTo, dictFrom[property.Name], null);
            }
        }
    }

    /// <summary>
    /// Copies the dictionary from to dictTo.
    /// </summary>
    /// <param name="dictTo">Dict to.</param>
    /// <param name="dictFrom">Dict from.</param>
    public static void CopyDictionary(IDictionary<string, object> dictTo, IDictionary<string, object> dictFrom)
    {
        // dictTo is cleared before copying, so passing one dictionary as both arguments leaves it
        // empty.
        dictTo.Clear();
        foreach (KeyValuePair<string, object> item in dictFrom)
        {
            dictTo.Add(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Converts an Object to a List
    /// </summary>
    public static List<object> ObjectToList(object objectToConvert)
    {
        List<object> lstReturn = new List<object>();
        List<object> lstConvert = objectToConvert as List<object>;
        foreach (var curItem in lstConvert)
        {
            // Class items are turned into dictionaries of their properties, while value types are
            // kept as they are.
            if (curItem.GetType().IsClass)
            {
                Dictionary<string, object> dictItem = ObjectToDictionary(curItem);
                lstReturn.Add(dictItem);
            }
            else
            {
                lstReturn.Add(curItem);
            }
        }
        return lstReturn;
    }
    /// <summary>
    /// Loads From the Actual File
    /// </summary>
    /// <typeparam name="T">The type of class that will be contained in the container</typeparam>
    /// <param name="fileName">The name of the json file without the extension</param>
    /// <param name="container">The list that WILL BE EDITED containing the new classes</param>
    public IEnumerator LoadJSONFile<T>(string fileName, List<T> container) where T : new()
    {
        // Clearing first means a load replaces the list rather than appending to it.
        container.Clear();
        StringBuilder sBuilder = new StringBuilder();
        sBuilder.Append("file://")
            .Append(Application.dataPath)
            .Append(Path.DirectorySeparatorChar)
            .Append("DataTable")
            .Append(Path.DirectorySeparatorChar)
                .Append(fileName)
                .Append(".json");

        WWW www = new WWW(sBuilder.ToString());

        yield return www;

        if (www.isDone)
        {
            string fileText = www.text;
            if (www.error == null)
            {
                // This logs the whole file text on every load.
                Debug.Log(fileText);
                // The file must hold a JSON array at its root; each entry must be a JSON object,
                // because any other entry becomes null here and null is handed to
                // DictionaryToObject.
                IList listData = Json.Deserialize(fileText) as IList;

                for (int i = 0; i < listData.Count; i++)
                {
                    Dictionary<string, object> item = listData[i] as Dictionary<string, object>;
                    // Convert dictionary to data class
                    container.Add(DictionaryToObject<T>(item));
                }
            }
            else
            {
                Debug.LogWarning(www.error);
            }
        }
    }

    /// <summary>
    /// Loads From the datatable AssetBundle
    /// </summary>
    /// <typeparam name="T">The type of class that will be contained in the container</typeparam>
    /// <param name="fileName">The name of the json asset inside the bundle</param>
    /// <param name="container">The list that WILL BE EDITED containing the new classes</param>
    public IEnumerator LoadAssetBundleJSONFile<T>(string fileName, List<T> container) where T : new()
    {
        string assetBundlename = "datatable";
        // The list is emptied before the request, so any failure below leaves it empty rather than
        // holding older data.
        container.Clear();
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundlename, fileName, typeof(TextAsset));
        if (request == null)
        {
            Debug.LogError("Failed AssetBundleLoadAssetOperation on " + assetBundlename + " from the AssetBundle " + fileName + ".");
            yield break;
        }

        yield return request;

        TextAsset asset = request.GetAsset<TextAsset>();

        // A missing asset is skipped without logging, leaving the list empty.
        if (asset != null)
        {

            string fileText = asset.text;

            // As in LoadJSONFile, the asset text must be a JSON array of objects.
            IList listData = Json.Deserialize(fileText) as IList;
            for (int i = 0; i < listData.Count; i++)
            {
                Dictionary<string, object> item = listData[i] as Dictionary<string, object>;
                // Convert dictionary to data class
                container.Add(DictionaryToObject<T>(item));
            }
        }


        yield return null;
    }
}
