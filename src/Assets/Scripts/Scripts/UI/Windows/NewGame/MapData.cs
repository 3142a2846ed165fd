/// <summary>
/// What the menus show of a map: name, description, sprite name and whether it is bought.
/// </summary>
public class MapData
{
    public string MapName { get; set; }

    public string MapDescription { get; set; }

    public string MapSpriteName { get; set; }

    public bool IsBought { get; set; }
}
