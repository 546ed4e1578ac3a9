using System;
using TMPro;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Shows how full a storage is, as "amount/capacity", with a plus button to enlarge it.
    /// </summary>
    public class CapacityElement : Behaviour
    {
        public event Action PlusClickedEvent;

        public TextMeshProUGUI CapacityText;

        private int _capacity;
        private int _currentAmount;

        public void SetCapacity(int capacity)
        {
            _capacity = capacity;
            Draw();
        }

        public void SetCurrentAmount(int amount)
        {
            _currentAmount = amount;
            Draw();
        }

        /// <summary>
        /// Click handler of the plus button.
        /// </summary>
        public void OnPlusClicked()
        {
            PlusClickedEvent?.Invoke();
        }

        private void Draw()
        {
            CapacityText.text = _currentAmount + "/" + _capacity;
        }
    }
}
