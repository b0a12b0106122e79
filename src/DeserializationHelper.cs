using System.Collections.Generic;
using UnityEngine;

public class DeserializationHelper
{ 
    /// <summary>
    /// Empty segments are kept. For example, "a,,b" split on ',' gives three items, the middle one
    /// empty.
    /// </summary>
    public static List<string> GetStringList(string originalString, char separatorSymbol)
    {
        return new List<string>(originalString.Split(separatorSymbol));
    }

    public static List<float> GetParsedFloatList(string originalString, char separatorSymbol)
    {
        List<float> floatList = new List<float>();
        List<string> parsedList = GetStringList(originalString,separatorSymbol);

        foreach (var value in parsedList)
        {
            float floatValue = 0;

            try
            {
                // The decimal separator is always '.', whatever the current culture. Entries that
                // fail are logged and skipped, so the list can be shorter than the segments.
                floatValue = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                floatList.Add(floatValue);
            }
            catch (System.Exception)
            {
                Debug.LogError("Cannot parse float for list from string: " + value+ " from complete string : " +originalString);
            }
        }

        return floatList;
    }
}
