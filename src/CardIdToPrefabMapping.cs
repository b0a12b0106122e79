using UnityEngine;

/*!
\brief Card id and prefab id
*/
[System.Serializable]
public struct CardIdToPrefabMapping
{
	/// <summary>
	/// In a struct created in code, both strings start as null.
	/// </summary>
	public string CardId; ///!< card id
	public string PrefabId; ///!< prefab id
}
