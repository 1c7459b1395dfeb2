// Replacement for the Lean Pool plug-in: a pool of prefab clones, reused after they are despawned.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>();
        static readonly Dictionary<GameObject, GameObject> prefabOfClone = new Dictionary<GameObject, GameObject>();

        /// <summary>Reuses a despawned clone of the prefab, or instantiates a new one.</summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            if (despawned.TryGetValue(prefab, out List<GameObject> free))
            {
                while (free.Count > 0)
                {
                    GameObject clone = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    // A clone destroyed with its scene is not reused.
                    if (clone == null)
                        continue;
                    clone.transform.SetParent(parent, false);
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                    clone.SetActive(true);
                    return clone;
                }
            }
            GameObject created = Object.Instantiate(prefab, position, rotation, parent);
            prefabOfClone[created] = prefab;
            return created;
        }

        /// <summary>Deactivates the clone and keeps it for the next Spawn of its prefab.</summary>
        public static void Despawn(GameObject clone)
        {
            GameObject prefab = prefabOfClone[clone];
            clone.SetActive(false);
            if (!despawned.TryGetValue(prefab, out List<GameObject> free))
                despawned[prefab] = free = new List<GameObject>();
            free.Add(clone);
        }
    }
}
