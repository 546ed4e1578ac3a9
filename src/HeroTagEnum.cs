/// <summary>
/// Tags of hero and weapon definitions; the names are the tag strings of the data.
/// </summary>
public enum HeroTagEnum
{
    player
}
