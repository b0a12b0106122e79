/*
 * Holds one achievement identifier as a string constant, readable without an instance.
 */
using UnityEngine;

public static class GPGSIds 
{
	public const string achievement_testavm = "ACHIEVEMENT_ID_PLACEHOLDER";
}
