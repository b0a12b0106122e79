using UnityEngine;

/*!
\brief Position of a base building and the entity placed there
*/
[System.Serializable]
public struct BaseBuildingPosition
{
	public string Id; ///!< position id
	public string EntityId; ///!< entity id
	/// <summary>
	/// Transform is a reference, so copies of this struct point to the same scene object.
	/// </summary>
	public Transform Location; ///!< placement transform
}
