using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool per OBJECTPOOL value; a despawned object is hidden and handed out again by the next
/// Spawn of its pool.
/// Scene: prefabs = GameObject[OBJECTPOOL.MAX] (12), one prefab per OBJECTPOOL value in enum order.
/// CHARACTER and CLEAR_MISSION carry a Panel_Script.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public GameObject[] prefabs;

    static ObjectPooler instance;
    Pool[] pools;

    public static Pool Get(OBJECTPOOL pool)
    {
        return instance.pools[(int)pool];
    }

    void Awake()
    {
        instance = this;
        pools = new Pool[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            pools[i] = new Pool(prefabs[i]);
        }
    }

    public class Pool
    {
        GameObject prefab;
        Stack<GameObject> unused = new Stack<GameObject>();

        public Pool(GameObject prefab)
        {
            this.prefab = prefab;
        }

        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent)
        {
            if (unused.Count == 0)
            {
                GameObject created = Instantiate(prefab, position, rotation, parent);
                created.SetActive(true);
                return created;
            }

            GameObject go = unused.Pop();
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        public void Despawn(GameObject go)
        {
            go.SetActive(false);
            unused.Push(go);
        }
    }
}
