/*!
\brief Distance lengths
*/
public enum DragDistanceType
{
	/// <summary>
	/// Short is 0, making it the value of an unset field.
	/// </summary>
	Short,	///!< Short time switch
	Long	///!< Long time switch
}
