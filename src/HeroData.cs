/*
 * Scene component storing a hero's uniqueID and specialUnitID as serialized fields.
 */
using UnityEngine;

public class HeroData : MonoBehaviour
{
	public string uniqueID;
	public string specialUnitID;
}
