using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the one-shot effects: the effect's prefab is taken from its pool and hidden again after
/// m_LifeTime seconds.
/// Scene: m_Effects = GameObject[16], one prefab per PARTICLEEFFECT value in enum order;
/// m_LifeTime = how long an effect stays shown.
/// </summary>
public class Particle_Manager : MonoBehaviour
{
    public GameObject[] m_Effects;
    public float m_LifeTime = 1f;

    ObjectPooler.Pool[] pools;

    void Awake()
    {
        pools = new ObjectPooler.Pool[m_Effects.Length];
        for (int i = 0; i < m_Effects.Length; i++)
        {
            pools[i] = new ObjectPooler.Pool(m_Effects[i]);
        }
    }

    /// <summary>
    /// The last argument is passed by some callers (true from the result popup's coin effect,
    /// false from the daily reward's) but nothing tells what it changed; it is not used.
    /// </summary>
    public void PlayEffect(PARTICLEEFFECT effect, Vector3 position, Quaternion rotation, Transform parent, bool option = false)
    {
        ObjectPooler.Pool pool = pools[(int)effect];
        GameObject go = pool.Spawn(position, rotation, parent);
        StartCoroutine(Hide(pool, go));
    }

    IEnumerator Hide(ObjectPooler.Pool pool, GameObject go)
    {
        yield return new WaitForSeconds(m_LifeTime);
        pool.Despawn(go);
    }
}
