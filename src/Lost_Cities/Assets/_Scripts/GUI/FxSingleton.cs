/// <summary>
/// The sound effects player. There is no audio here: it only keeps the last effect asked for.
/// </summary>
public class FxSingleton
{
    private static FxSingleton instance;

    public static FxSingleton Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FxSingleton();
            }

            return instance;
        }
    }

    private FxSingleton()
    {
    }

    public SoundType? LastPlayed { get; private set; }

    public void PlayFx(SoundType soundType)
    {
        LastPlayed = soundType;
    }
}
