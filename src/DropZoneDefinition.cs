using System.Collections.Generic;
using UnityEngine;


/*!
\ingroup g_havemeachance_dropzone
\brief Holds the linked drop zones and its id.
*/
[System.Serializable]
public struct DropZoneDefinition
{
	public string Id; ///!< dropzone id
	/// <summary>
	/// A copy of this struct shares the same list, so changes made through one copy show in the
	/// other.
	/// </summary>
	public List<DropZone> LinkedDropZones; ///!< Holds all linked dropzones
}
