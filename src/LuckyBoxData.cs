using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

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
