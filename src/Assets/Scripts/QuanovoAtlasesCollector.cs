/// <summary>
/// The game's sprite atlases. The art is not here: each atlas hands out blank placeholder sprites named as asked.
/// </summary>
public class QuanovoAtlasesCollector
{
    private static QuanovoAtlasesCollector instance;

    public static QuanovoAtlasesCollector Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuanovoAtlasesCollector();
            }

            return instance;
        }
    }

    private QuanovoAtlasesCollector()
    {
        UIAtlas = new QuanovoAtlas();
        MapsLowAtlas = new QuanovoAtlas();
    }

    public QuanovoAtlas UIAtlas { get; private set; }

    public QuanovoAtlas MapsLowAtlas { get; private set; }
}
