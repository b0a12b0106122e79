/*
 * Record of an arena number with its GoUp and GoDown values.
 */
using UnityEngine;

public class arenaData
{
    public arenaData()
    {
    }

    public int Arena { get; set; }

    public int GoUp { get; set; }

    public int GoDown { get; set; }
}
