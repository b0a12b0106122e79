/*
 * Holds a scene-wide waypoint graph and finds routes through it. Relations are weighted edges
 * whose Distance is set in Start from the two waypoints' positions, so paths should be requested
 * after Start. FindShortesPathBetweenWaypoints runs Dijkstra over Waypoints. InitializeDijkstra
 * fills the distance, unvisited and predecessor tables, SolveDijkstra relaxes edges from the
 * nearest unvisited node, and GetPath walks predecessors back from the target. The FindClosest
 * methods pick the waypoint nearest to a position by straight-line distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointHandler : MonoBehaviour
{
    /// <summary>
    /// Candidates for FindClosestInitialWaypoint(Vector3); it must hold at least one entry.
    /// </summary>
    public List<Waypoint> InitialWaypoints;
    /// <summary>
    /// Every node the search covers and the list GetWaypointById searches; a path's target must be
    /// in it, or GetPath's dictionary lookup throws.
    /// </summary>
    public List<Waypoint> Waypoints;
    public List<WaypointRelation> Relations;

    /// <summary>
    /// Set by the most recent Awake; Instance returns it, or null before any Awake has run.
    /// </summary>
    private static WaypointHandler _instance;

    public static WaypointHandler Instance
    {
        get
        {
            return _instance;
        }
    }

    public Waypoint GetWaypointById(string wpId)
    {
        // Matches on GameObject name and returns the first match, or null when none matches.
        return Waypoints.Find(x => x.gameObject.name == wpId);
    }

    public enum PathfindingMode
    {
        Direct,
        WayTraversal
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Calculate distance between all waypoints and store with relationship.
        foreach (var relation in Relations)
        {
            // Distance substraction
            Vector3 distance = relation.TargetWaypoint.transform.position - relation.StartingWaypoint.transform.position;
            // Get the norm (magnitude)
            float magnitude = distance.magnitude;
            // Any Distance given in the inspector or constructor is overwritten here; waypoints
            // that move after Start keep the old length.
            relation.Distance = magnitude;
        }
    }

    // Create subgraph to be able to shrink sorting 
    public List<Waypoint> FindShortesPathBetweenWaypoints(Waypoint start, Waypoint target)
    {
        // Create your subgraph for all waypoints
        Dictionary<Waypoint, float> nodeDistances = new Dictionary<Waypoint, float>();
        List<Waypoint> unvisitedWaypoints = new List<Waypoint>();
        Dictionary<Waypoint, Waypoint> predecessors = new Dictionary<Waypoint, Waypoint>();

        // Initial methods for descending through steps and calculating shortest way
        InitializeDijkstra(nodeDistances, unvisitedWaypoints, predecessors, start);
        SolveDijkstra(nodeDistances, unvisitedWaypoints, predecessors);

        // If the target is unreachable its predecessor stays null, so the result is just [target]
        // rather than empty.
        List<Waypoint> returnList = GetPath(predecessors, target);

        return returnList;
    }

    // For getting the retracable path of our calculated route.
    private List<Waypoint> GetPath(Dictionary<Waypoint, Waypoint> predecessor, Waypoint target)
    {
        List<Waypoint> path = new List<Waypoint>();
        // Builds the path backwards by prepending each predecessor until a node has none, normally
        // the start. For example, C→B, B→A, A→null gives [A, B, C].
        path.Add(target);

        Waypoint current;
        current = target;

        while (predecessor[current] != null)
        {
            path.Insert(0, predecessor[current]);
            current = predecessor[current];
        }

        return path;
    }

    private void InitializeDijkstra(Dictionary<Waypoint, float> nodeDistances, List<Waypoint> unvisitedWaypoints, Dictionary<Waypoint, Waypoint> predecessors, Waypoint startWP)
    {
        // Always search the shortest distance to waypoints
        foreach (var wp in Waypoints)
        {
            // Every node starts at infinite distance with no predecessor; a duplicate in Waypoints
            // makes Add throw.
            nodeDistances.Add(wp, Mathf.Infinity);
            unvisitedWaypoints.Add(wp);
            predecessors.Add(wp, null);
        }

        // Set the distance of the starting node to 0
        // because it's the start and we're already there
        nodeDistances[startWP] = 0.0f;
    }

    private void SolveDijkstra(Dictionary<Waypoint, float> nodeDistances, List<Waypoint> unvisitedWaypoints, Dictionary<Waypoint, Waypoint> predecessor)
    {
        // Each pass settles the nearest unvisited node, relaxes its edges and removes it, so the
        // loop runs at most once per waypoint.
        while (unvisitedWaypoints.Count > 0)
        {
            Waypoint currentWaypoint = GetWPWithLowestDistance(nodeDistances, unvisitedWaypoints);
            if (currentWaypoint == null)
            {
                // Only unreachable nodes remain, all still at infinite distance, so the search
                // stops.
                break;
            }
            UpdateNeightbors(currentWaypoint, nodeDistances, predecessor, unvisitedWaypoints);
            unvisitedWaypoints.Remove(currentWaypoint);
        }
    }

    /// <summary>
    /// Scans every node and checks list membership for each one; on equal distances the first entry
    /// found in the dictionary wins.
    /// </summary>
    private Waypoint GetWPWithLowestDistance(Dictionary<Waypoint, float> nodeDistances, List<Waypoint> unvisisitedWaypoints)
    {
        Waypoint lowestWP = null;
        float bestDistance = Mathf.Infinity;
        foreach (var wp in nodeDistances)
        {
            if (unvisisitedWaypoints.Contains(wp.Key) && (wp.Value < bestDistance))
            {
                lowestWP = wp.Key;
                bestDistance = wp.Value;
            }
        }

        return lowestWP;
    }

    /// <summary>
    /// Because there can be relationships that are anonymous, we need to also evaluate the waypoint that is being traveled backwards from the first position 
    /// to the target, because this may provide an even better route.
    /// </summary>
    /// <param name="currentWaypoint"></param>
    /// <param name="nodeDistances"></param>
    /// <param name="predecessor"></param>
    /// <param name="unvisitedWaypoints"></param>
    private void UpdateNeightbors(Waypoint currentWaypoint, Dictionary<Waypoint, float> nodeDistances, Dictionary<Waypoint, Waypoint> predecessor, List<Waypoint> unvisitedWaypoints)
    {
        // Scans all Relations for each settled node; neighbours already removed from unvisited are
        // skipped because their distance is final.
        foreach (WaypointRelation relation in Relations)
        {
            if (relation.StartingWaypoint == currentWaypoint)
            {
                if (unvisitedWaypoints.Contains(relation.TargetWaypoint))
                {
                    Update(currentWaypoint, relation.TargetWaypoint, nodeDistances, predecessor, relation);
                }
            } else
                if (relation.TargetWaypoint == currentWaypoint)
                {
                    if (unvisitedWaypoints.Contains(relation.StartingWaypoint))
                    {
                        Update(currentWaypoint, relation.StartingWaypoint, nodeDistances, predecessor, relation);
                    }
                }
        }
    }

    private static void Update(Waypoint currentWaypoint, Waypoint neighbor, Dictionary<Waypoint, float> nodeDistances, Dictionary<Waypoint, Waypoint> predecessor, WaypointRelation relation)
    {
        float distanceCurrent = nodeDistances[currentWaypoint];
        float distanceNext = distanceCurrent + relation.Distance;

        // This is where we would evaluate whether or not a swiching executions to the waypoint 
        // would entail in subsequent calculations. If true, we adjust its weights, else, it remains unaltered.
        if (distanceNext < nodeDistances[neighbor])
        {
            // Relaxation example: current at 3 plus an edge of 2 lowers a neighbour at 7 to 5,
            // with current as its predecessor. An equal total leaves it unchanged.
            nodeDistances[neighbor] = distanceNext;
            predecessor[neighbor] = currentWaypoint;
        }
    }

    public Waypoint FindClosestWaypointFromList (Vector3 position, List<Waypoint> waypoints) {
        // Throws on an empty list. It starts from the first entry and takes a later one only when
        // strictly closer, so ties keep the earliest.
        Waypoint closestWaypointToUnit = waypoints [0];
        float shortestDistanceFromUnit = GetDistanceBetweenVectors(position, closestWaypointToUnit.transform.position);
        for (int i = 0; i < waypoints.Count; i++) {
            float distanceFromCurrentWaypoint = GetDistanceBetweenVectors(position, waypoints [i].transform.position);
            if (distanceFromCurrentWaypoint < shortestDistanceFromUnit) {
                closestWaypointToUnit = waypoints [i];
                shortestDistanceFromUnit = distanceFromCurrentWaypoint;
            }
        }
        return closestWaypointToUnit;
    }

    public Waypoint FindClosestInitialWaypoint (Vector3 position) {
        Waypoint closestWaypointToUnit = InitialWaypoints [0];
        float shortestDistanceFromUnit = GetDistanceBetweenVectors(position, closestWaypointToUnit.transform.position);
        for (int i = 0; i < InitialWaypoints.Count; i++) {
            float distanceFromCurrentWaypoint = GetDistanceBetweenVectors(position, InitialWaypoints [i].transform.position);
            if (distanceFromCurrentWaypoint < shortestDistanceFromUnit) {
                closestWaypointToUnit = InitialWaypoints [i];
                shortestDistanceFromUnit = distanceFromCurrentWaypoint;
            }
        }
        return closestWaypointToUnit;
    }

    /// <summary>
    /// This overload ignores InitialWaypoints and searches the given list instead.
    /// </summary>
    public Waypoint FindClosestInitialWaypoint (Vector3 position, List<Waypoint> waypoints) {
        return FindClosestWaypointFromList (position, waypoints);
    }

    public Waypoint FindClosestWaypoint (Vector3 position) {
        // Same nearest-point scan over the full Waypoints list; throws if that list is empty.
        Waypoint closestWaypointToUnit = Waypoints [0];
        float shortestDistanceFromUnit = GetDistanceBetweenVectors(position, closestWaypointToUnit.transform.position);
        for (int i = 0; i < Waypoints.Count; i++) {
            float distanceFromCurrentWaypoint = GetDistanceBetweenVectors(position, Waypoints [i].transform.position);
            if (distanceFromCurrentWaypoint < shortestDistanceFromUnit) {
                closestWaypointToUnit = Waypoints [i];
                shortestDistanceFromUnit = distanceFromCurrentWaypoint;
            }
        }
        return closestWaypointToUnit;
    }

    private float GetDistanceBetweenVectors(Vector3 vec1, Vector3 vec2)
    {
        // Plain Euclidean distance, the same as Vector3.Distance.
        Vector3 distance = vec2 - vec1;

        // Get the norm (magnitude)
        float magnitude = distance.magnitude;

        return magnitude;
    }
}

/// <summary>
/// Serializable so relations can be edited as a list in the inspector; WaypointHandler.Start
/// recomputes Distance.
/// </summary>
[System.Serializable]
public class WaypointRelation
{
    public Waypoint StartingWaypoint;
    public Waypoint TargetWaypoint;
    public float Distance;

    /// <summary>
    /// Sets all three fields directly; for a relation in Relations, Start later replaces the given
    /// distance.
    /// </summary>
    public WaypointRelation(Waypoint start, Waypoint target, float distance)
    {
        StartingWaypoint = start;
        TargetWaypoint = target;
        Distance = distance;
    }
}
