namespace DalleMex.Presentation
{
    /// <summary>
    /// One button of a FilterElement; it is either on or off and redraws itself in RefreshSelected.
    /// </summary>
    public class FilterButtonElement : ButtonElement
    {
        public bool IsOn { get; set; }

        public virtual void RefreshSelected() { }

        /// <summary>
        /// Click handler: switches the button and lets its FilterElement apply the change.
        /// </summary>
        public void OnFilterClicked()
        {
            IsOn = !IsOn;
            GetComponentInParent<FilterElement>().OnButtonToggled(this);
        }
    }
}
