using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A prefab kept by the pool with the copies made from it.
/// </summary>
public class PooledObject
{
	//Prefab da cui si fanno le copie
	public GameObject gameObject;
	public List<GameObject> copie = new List<GameObject>();
	//Se true, quando non c'e' una copia libera se ne crea un'altra
	public bool puoCrescere;

	public PooledObject(GameObject prefab, bool puoCrescere)
	{
		gameObject = prefab;
		this.puoCrescere = puoCrescere;
	}
}

/// <summary>
/// Keeps inactive copies of prefabs under its own transform; a copy is free while it is inactive.
/// Prefabs are kept by name (the last segment of their resource path); copies take the prefab's name.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public static ObjectPool shared;
	public Dictionary<string, PooledObject> resourcesPool = new Dictionary<string, PooledObject>();

	// shared c'e' appena il pool e' creato: gli oggetti della scena creati dopo lo leggono gia' nei loro campi
	public ObjectPool()
	{
		shared = this;
	}

	public void AddResource(GameObject prefab, int count, bool puoCrescere)
	{
		PooledObject res;
		if (!resourcesPool.TryGetValue(prefab.name, out res)) {
			res = new PooledObject(prefab, puoCrescere);
			resourcesPool.Add(prefab.name, res);
		}
		res.puoCrescere |= puoCrescere;
		for (int i = 0; i < count; i++) {
			nuovaCopia(res);
		}
	}

	GameObject nuovaCopia(PooledObject res)
	{
		GameObject copia = Instantiate(res.gameObject);
		copia.name = res.gameObject.name;
		copia.transform.parent = transform;
		copia.SetActive(false);
		res.copie.Add(copia);
		return copia;
	}

	public GameObject GetPooledObject(string name)
	{
		PooledObject res;
		if (!resourcesPool.TryGetValue(name, out res)) {
			Debug.LogError("ObjectPool: la risorsa '" + name + "' non e' nel pool.");
			return null;
		}
		res.copie.RemoveAll(c => c == null);
		foreach (GameObject copia in res.copie) {
			if (!copia.activeSelf) {
				return copia;
			}
		}
		return res.puoCrescere ? nuovaCopia(res) : null;
	}

	public GameObject GetPooledObject(GameObject prefab)
	{
		if (prefab == null) {
			return null;
		}
		if (!resourcesPool.ContainsKey(prefab.name)) {
			AddResource(prefab, 0, true);
		}
		return GetPooledObject(prefab.name);
	}
}
