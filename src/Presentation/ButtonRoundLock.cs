namespace DalleMex.Presentation
{
    /// <summary>
    /// The lock for round buttons; it differs from ButtonLock only in its prefab.
    /// </summary>
    public class ButtonRoundLock : ButtonLock
    {
    }
}
