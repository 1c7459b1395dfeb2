using UnityEngine;

/// <summary>
/// One queued slide of a block view, driven by Game_Manager's shared clock.
/// </summary>
public class PanelMove
{
    public Vector3 from;
    public Vector3 to;
    public bool isComplete;
    public Panel_Script panel;

    /// <summary>
    /// t runs from 0 (at from) to 1 (at to).
    /// </summary>
    public void Run(float t)
    {
        panel.thisTransform.position = Vector3.Lerp(from, to, t);
    }

    /// <summary>
    /// Snaps to the end and runs the panel's pending merge callback, so a source block that slid
    /// into a merge is recycled.
    /// </summary>
    public void Complete()
    {
        panel.thisTransform.position = to;
        isComplete = true;
        panel.ProceeMergeComplete();
    }
}
