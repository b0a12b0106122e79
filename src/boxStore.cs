/*
 * Store entry for a box bundle: the box it sells, its name, SC and HC prices, and integer
 * visibility and percentage values.
 */
using UnityEngine;

public class boxStore : IUniqueId
{
    public boxStore()
    {
    }

    public string uniqueID { get; set; }

    public int bundleID { get; set; } //0

    public string boxID { get; set; } //Box

    public string name { get; set; } //Beginner Box

    public int priceSC { get; set; } //150

    public int priceHC { get; set; } //1

    public int visible { get; set; } //1

    public int percentage { get; set; } //0

    public string usedMaterial { get; set; } //material12
}
