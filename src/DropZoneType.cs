/*!
\ingroup g_havemeachance_dropzone
\brief Describes what happens with a drop zone when its owner is destroyed.
*/
public enum DropZoneType
{
	/// <summary>
	/// Order sets the stored int values; AllowOtherPlayerOnDestroy is 0 and the default.
	/// </summary>
	AllowOtherPlayerOnDestroy,
	SetToVictorOnDestroy,
	UnlockForSpecificVictor
}
