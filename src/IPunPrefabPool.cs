/*
 * Contract to create a GameObject by prefab id at a pose, and destroy one.
 */
using UnityEngine;

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    void Destroy(GameObject gameObject);
}
