/// <summary>
/// Mission goal kinds, and three map types with Normal first.
/// </summary>
public enum MapMissionType
{
    Basic,
    Flag,
    Score,
    Bomb,
    Double,
    Triple,
    Fruit,
    Tile,
    Bush,
    Classic
}

public enum MapType
{
    Normal,
    Hard,
    Speacial
}
