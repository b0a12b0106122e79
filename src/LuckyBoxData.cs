using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result of collecting a lucky box; only the box id is carried.
/// </summary>
public class CollectLuckyBoxResultData
{
    public Box item { get; set; }

    public CollectLuckyBoxResultData()
    {

    }

    public class Box
    {
        public Box()
        {

        }

        public string boxID { get; set; }
    }
}

public class OpenLuckyBoxResultData
{
    public string boxID { get; set; }
    public string name { get; set; }
    public int sc { get; set; }
    public int hc { get; set; }
    /// <summary>
    /// Card drops grouped under string keys, each with a list of card infos.
    /// </summary>
    public Dictionary<string, List<luckyBoxCardInfo>> cardDrops { get; set; }
    public float bonusRate { get; set; }

    public OpenLuckyBoxResultData()
    {

    }
}

/// <summary>
/// The contents of an opened lucky box as the loot display shows them: the box, the coins (sc)
/// and gems (hc) it gave, the coin bonus rate and the cards. (Declared here because a file named
/// luckyBoxData.cs would clash with this one on case-insensitive file systems.)
/// </summary>
public class luckyBoxData
{
    public string luckyBoxID;
    public string luckyBoxName;
    public int sc;
    public int hc;
    public float bonusRate;
    public luckyBoxCardInfo[] cards;
}
