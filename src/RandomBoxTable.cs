/// <summary>
/// One reward of the random box: value is an item name, a music piece ("music_02") or a coin
/// amount; normal is its draw weight.
/// </summary>
[System.Serializable]
public class RandomBoxTable
{
    public string value;
    public int normal;
    public string icon_name;
    public string item_name;
    public string script;
}
