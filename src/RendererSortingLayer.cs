using UnityEngine;

/// Simple script to help with 2D sorting layers
public class RendererSortingLayer : MonoBehaviour
{
    /// Add some sorting layer options to the Inspector
    public int SortLayer;
    public int SortingLayerID = -1;

    /// On scene start set the sorting layer and order
    void Start()
    {
        // -1 means no layer was set in the Inspector.
        if (SortingLayerID == -1)
        {
            SortingLayerID = SortingLayer.NameToID("Default");
        }

        Renderer r = gameObject.GetComponent<Renderer>();
        // An object without a Renderer is left unchanged.
        if (r != null)
        {
            r.sortingOrder = SortLayer;
            r.sortingLayerID = SortingLayerID;
        }
    }
}
