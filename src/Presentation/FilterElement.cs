namespace DalleMex.Presentation
{
    /// <summary>
    /// A group of filter buttons of which at most one is on; every change is reported through
    /// OnFilterEvent.
    /// </summary>
    public class FilterElement : Behaviour
    {
        public delegate void OnFilterDelegate(FilterButtonElement button, bool isOn);

        public event OnFilterDelegate OnFilterEvent;

        public FilterButtonElement[] Buttons;

        /// <summary>
        /// Turns every button off without raising OnFilterEvent.
        /// </summary>
        public void ResetFilter()
        {
            foreach (FilterButtonElement button in Buttons)
            {
                button.IsOn = false;
                button.RefreshSelected();
            }
        }

        /// <summary>
        /// A button switched on turns the others off.
        /// </summary>
        public void OnButtonToggled(FilterButtonElement button)
        {
            foreach (FilterButtonElement other in Buttons)
            {
                if (other != button && button.IsOn)
                {
                    other.IsOn = false;
                }

                other.RefreshSelected();
            }

            OnFilterEvent?.Invoke(button, button.IsOn);
        }
    }
}
