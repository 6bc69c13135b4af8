/// <summary>
/// String keys naming the overlay kinds: loading, sleep and death.
/// </summary>
public class UI_PreloadOverlayTypes
{
    public const string LOADING = "loading";
    public const string SLEEP = "sleep";
    public const string DEATH = "death";
}
