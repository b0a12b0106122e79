/*
 * Scene singleton holding spawn formations by unit count: a count n uses entry n−1, so 3 units
 * take index 2, and zero or negative counts use the first entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnFormationsLevelDefinition : MonoBehaviour {
    public List<SpawnFormations> SpawnFormations;

    public static SpawnFormationsLevelDefinition instance;

    public void Awake()
    {
        instance = this;
    }


    public static SpawnFormations GetFormationsForUnitCount(int unitCount)
    {
        if(unitCount <= 0)  {
            return instance.SpawnFormations[0];
        }

        return instance.SpawnFormations[unitCount - 1];
    }
}

[System.Serializable]
public class SpawnFormations
{
    public List<Vector2> Positions;
}
