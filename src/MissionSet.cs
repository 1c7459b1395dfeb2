/*
 * Wraps an array of mission data entries; the array is null until it is assigned.
 */
using UnityEngine;

public struct MissionSet
{
    public MissionDataFile[] Mission;
}
