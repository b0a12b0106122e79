/*
 * Stores one text in five languages as a serialisable asset, filled by Init from a data holder.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocalisationEntry : ScriptableObject
{
    [SerializeField]
    string English;
    [SerializeField]
    string French;
    [SerializeField]
    string Italian;
    [SerializeField]
    string German;
    [SerializeField]
    string Spanish;

    public void Init(LocalisationEntryDataHolder data)
    {
        English = data.EN;
        French = data.FR;
        Italian = data.IT;
        German = data.DE;
        Spanish = data.SP;
    }

    /// <summary>
    /// Always returns the English value; the other four fields are set by Init but not read here.
    /// </summary>
    public string localisedString
    {
        get
        {
            return English;
        }
    }
}
