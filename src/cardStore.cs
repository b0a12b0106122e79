/*
 * Store entry for a single card: its bundle, arena, the unit it sells through unitDataID, its
 * name, SC price, and integer visibility and percentage values.
 */
using UnityEngine;

public class cardStore : IUniqueId
{
    public cardStore()
    {
    }

    public string uniqueID { get; set; }

    public int bundleID { get; set; }

    public int arena { get; set; }

    public string unitDataID { get; set; } //unit - references animation too

    public string name { get; set; }

    public int priceSC { get; set; } //150

    public int visible { get; set; } //1

    public int percentage { get; set; } //0
}
