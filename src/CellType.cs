/*
 * Four parallel cell-type enums; the numbered ones default to None, while CellType defaults to
 * Normal.
 */
using UnityEngine;


public enum CellType
{
    Normal, 
    Stop,
    Bomb,
    Reverse
}
public enum CellType1
{
    None,
    Fruit,
    Bomb,
    Reverse,
    TimeBomb
    
}
public enum CellType2{
    None,
    Vine
}
public enum CellType3
{
    None,
    Leave1,
    Leave2,
    Leave3,
    Leave4
}
