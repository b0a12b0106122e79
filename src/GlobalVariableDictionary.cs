/*
 * Wraps a dictionary of named global settings, each a GlobalVariables entry holding an untyped
 * Value, and offers typed getters for known keys. Every getter checks the key first and returns
 * null or 0 when it is absent, so a missing setting reads as zero. The constructor does not create
 * dictionary, so it must be assigned before any getter is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GlobalVariables : IUniqueId
{
    public GlobalVariables()
    {
    }

    public string uniqueID { get; set; }

    public object Value { get; set; }
}

public class GlobalVariableDictionary
{
    public GlobalVariableDictionary()
    {

    }

    public Dictionary<string, GlobalVariables> dictionary;

    public string StartHand()
    {
        if (dictionary.ContainsKey("StartHand"))
        {
            // The 'as' cast gives null when Value is not a string.
            return dictionary["StartHand"].Value as String;
        }
        return null;
    }

    public int GameTime()
    {
        if (dictionary.ContainsKey("GameTime"))
        {
            // Convert.ToInt32 takes numeric or numeric-string values, turns a null Value into 0
            // and throws on a non-numeric string.
            return Convert.ToInt32(dictionary["GameTime"].Value);
        }
        return 0;
    }

    public int OverTime()
    {
        if (dictionary.ContainsKey("OverTime"))
        {
            return Convert.ToInt32(dictionary["OverTime"].Value);
        }
        return 0;
    }


    public int freeBoxRefillSpeed()
    {
        if (dictionary.ContainsKey("freeBoxRefillSpeed"))
        {
            return Convert.ToInt32(dictionary["freeBoxRefillSpeed"].Value);
        }
        return 0;
    }

    public int freeBoxMaximum()
    {
        if (dictionary.ContainsKey("freeBoxMaximum"))
        {
            return Convert.ToInt32(dictionary["freeBoxMaximum"].Value);
        }
        return 0;
    }

    public int battleBoxCooldownTime()
    {
        if (dictionary.ContainsKey("battleBoxCooldownTime"))
        {
            return Convert.ToInt32(dictionary["battleBoxCooldownTime"].Value);
        }
        return 0;
    }

    public int maxBattleBoxCount()
    {
        if (dictionary.ContainsKey("maxBattleBoxCount"))
        {
            return Convert.ToInt32(dictionary["maxBattleBoxCount"].Value);
        }
        return 0;
    }
}
