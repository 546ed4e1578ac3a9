namespace DalleMex.Presentation
{
    /// <summary>
    /// A tab button that knows the index of its tab, is shown only while its tab is selected, and
    /// opens its tab through the TabsElement above it.
    /// </summary>
    public class ExtendedTabButtonElement : TabButtonElement
    {
        public int Index;

        public override void OnSelect()
        {
            gameObject.SetActive(true);
        }

        public override void OnUnselect()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Click handler: opens this button's tab.
        /// </summary>
        public void OnTabClicked()
        {
            GetComponentInParent<TabsElement>().OnTabClicked(this);
        }
    }
}
