/*
 * Plain holder for the player's currencies, progress, saved hands and card collection keyed by
 * card id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ProfileData
{
    public ProfileData() {
    }

    public int version { get; set; }
    public string username { get; set; }
    public int xp { get; set; }
    public int trophies { get; set; }
    public int softCurrency { get; set; }
    public int hardCurrency { get; set; }
    public int arenaLevel { get; set; }
    public int currentHand { get; set; }
    public List<HandData> hands { get; set; }
    public Dictionary<string, CardCollectionInfo> cardCollection { get; set; }

    public bool TestIfCardWithIdIsInCardCollection(string uniqueID)
    {
        // Checks the profile on GlobalAppData.instance, not this object's own collection; it
        // returns true when the card is present and throws otherwise, never returning false.
        if (!GlobalAppData.instance.playerProfile.cardCollection.ContainsKey(uniqueID))
        {
            throw new Exception("UnitData: Card with id '" + uniqueID + "' not in player card collection!");
        }
        return true;
    }

   
}
