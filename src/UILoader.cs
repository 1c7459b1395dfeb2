using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The loading cover shown while a game is built: Open calls back with 0 while the cover is up,
/// then with 1 once it is gone.
/// </summary>
public class UILoader : MonoBehaviour
{
    public static UILoader instance;

    public GameObject cover;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the cover at launch; MainSceneScript closes it after the first Start.
    /// </summary>
    public void Init()
    {
        cover.SetActive(MainSceneScript.playCount == 0);
    }

    public static void Open(Action<int> callback)
    {
        instance.StartCoroutine(instance.OpenCo(callback));
    }

    IEnumerator OpenCo(Action<int> callback)
    {
        cover.SetActive(true);
        yield return null;
        callback(0);
        yield return new WaitForSeconds(0.3f);
        cover.SetActive(false);
        callback(1);
    }

    public static void Close()
    {
        instance.cover.SetActive(false);
    }
}
