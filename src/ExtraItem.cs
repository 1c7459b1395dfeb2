/// <summary>
/// Serializable pair holding an integer count under a string key.
/// </summary>
[System.Serializable]
public class ExtraItem
{
    public string key;
    public int value;
}
