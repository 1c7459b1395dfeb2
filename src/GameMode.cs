/*
 * Three game modes; Classic is value 0 and so the default.
 */
using UnityEngine;

public enum GameMode
{
    Classic,
    Stage,
    StageSelect
}
