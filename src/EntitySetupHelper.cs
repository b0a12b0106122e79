/*
 * Holds inspector-set references for setting up a unit: skeleton and mesh, per-player material
 * lists, prefabs, a turret flag and attack handlers, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntitySetupHelper : MonoBehaviour
{
    public string shortID;
    public GameObject skeleton;
    public GameObject SkeletalMesh;
    public GameObject wayPointPrefab;
    public GameObject turretPrefab;
    public Renderer meshRenderer;
    public List<Material> materialsForPlayer1;
    public List<Material> materialsForPlayer2;
    public bool unitIsTurret;
    public GameObject unitToBeRepaired;
    public List<AttackHandler> attackHandler = new List<AttackHandler>();

}
