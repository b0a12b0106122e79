/*
 * Pools projectile GameObjects by name so they can be reused. AddEntity hands out an inactive
 * pooled copy whose name equals the prefab's, or instantiates a new one, and hooks the
 * projectile's OnDestroy event to AddEntityToContainer. That method deactivates the object,
 * parents it under bulletContainer, returns it to the pool and unhooks the event, so each active
 * projectile holds one subscription. Types other than Projectiles log an error and get null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


[System.Serializable]
public class EntityIdToPrefabMapping
{
    public string EntityId;
    public GameObject Prefab;
}

public class EntityPool : MonoBehaviour {

	[SerializeField]	private GameObject bulletContainer;
    public static EntityPool instance;

	List<GameObject> bulletPool = new List<GameObject>();

    private void Start()
    {
        // The first pool to start keeps the static instance; later ones leave it alone.
        if (instance == null)
        { instance = this; }
    }

	public GameObject AddEntity(GameObject entityPrefab, EntityTypes type)
	{
        GameObject tmpEntity = null;

        if(type == EntityTypes.Projectiles)
		{
			ProjectileBase projectile = null;

			tmpEntity = entityInContainer(entityPrefab, bulletPool);

			if (tmpEntity != null)
			{
				bulletPool.Remove(tmpEntity);
				projectile = tmpEntity.GetComponent<ProjectileBase>();
                // Subscribed again on each reuse because AddEntityToContainer removes the
                // subscription when the object returns.
                projectile.OnDestroy += AddEntityToContainer;
                tmpEntity.SetActive(true);
                tmpEntity.transform.parent = null;
                projectile.enabled = true;
                tmpEntity.GetComponent<Collider>().enabled = true;
                return tmpEntity;
			}
			else
            {
                tmpEntity = Instantiate(entityPrefab);
                // Instantiate adds "(Clone)" to the name; renaming to the prefab's name lets
                // entityInContainer match it on the next request.
                tmpEntity.name = entityPrefab.name;

                projectile = tmpEntity.GetComponent<ProjectileBase>();

                if (projectile != null)
                {
                    projectile.OnDestroy += AddEntityToContainer;
                }
                else
                {
                    Debug.Log("THIS BULLET HAS NO FRIGGEN PROJECTILE BASE: " + entityPrefab.name);
                }
            }
			return tmpEntity;
		}

		
		Debug.LogError ("POOLING ERROR: COULDNT FIND ENTITY");
		return tmpEntity;
	}

	public void AddEntityToContainer(GameObject entity, EntityTypes type)
	{
		entity.gameObject.SetActive(false);
		if(type == EntityTypes.Projectiles)
		{
			entity.transform.parent = bulletContainer.transform;
			this.transform.localPosition = Vector3.zero;
			bulletPool.Add(entity);
            ProjectileBase script = entity.GetComponent<ProjectileBase>();
            script.OnDestroy -= AddEntityToContainer;
        }
	}
	
	/// <summary>
	/// Returns the first entry whose name matches the prefab's name. A destroyed (null) entry is
	/// removed and null is returned at once, which stops the foreach before it can continue over
	/// the changed list and makes the caller instantiate.
	/// </summary>
	GameObject entityInContainer(GameObject entityPrefab, List<GameObject> container)
	{
		foreach(GameObject p in container)
		{
			if(p == null){ container.Remove(p); return null;}
			if(p.name == entityPrefab.name)
			{
				return p;
			}
		}
		return null;
	}
}
