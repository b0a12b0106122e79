/*
 * Plain data object with a key and a subfolder; its EN, FR, IT, DE and SP values are copied by
 * LocalisationEntry.Init into the matching language fields.
 */
using UnityEngine;

public class LocalisationEntryDataHolder
{
    public string key { get;set; }
    public string subFolder { get; set; }
    public string EN { get; set; }
    public string DE { get; set; }
    public string FR { get; set; }
    public string IT { get; set; }
    public string SP { get; set; }

}
