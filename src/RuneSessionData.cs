/// <summary>
/// Holds a rune id and its level as plain public fields.
/// </summary>
public class RuneSessionData
{
    public int RuneId;
    public int Level;
}
