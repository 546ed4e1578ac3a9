namespace DalleMex.Presentation
{
    /// <summary>
    /// The button of one tab. Subclasses draw the selected and unselected looks.
    /// </summary>
    public class TabButtonElement : ButtonElement, ITabButtonElement
    {
        public virtual void OnSelect() { }

        public virtual void OnUnselect() { }
    }
}
