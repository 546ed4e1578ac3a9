using TMPro;

namespace DalleMex.Presentation
{
    /// <summary>
    /// A number field kept between 1 and a maximum; reports each change of its value.
    /// </summary>
    public class InputFieldElement : Behaviour
    {
        public delegate void ValueChangedDelegate();

        public event ValueChangedDelegate ValueChangedDelegateEvent;

        public TMP_InputField InputField;

        private long _maxValue = long.MaxValue;

        /// <summary>
        /// Text that is not a number reads as 0.
        /// </summary>
        public long GetLongValue()
        {
            long value;
            return long.TryParse(InputField.text, out value) ? value : 0;
        }

        public void SetLongValue(long value)
        {
            InputField.text = value.ToString();
            ValueChangedDelegateEvent?.Invoke();
        }

        /// <summary>
        /// A value above the new maximum is lowered to it.
        /// </summary>
        public void SetMaxValue(long maxValue)
        {
            _maxValue = maxValue;

            if (GetLongValue() > _maxValue)
            {
                SetLongValue(_maxValue);
            }
        }

        /// <summary>
        /// Change handler of the field: keeps the value between 1 and the maximum.
        /// </summary>
        public void OnValueChanged()
        {
            long value = GetLongValue();
            long clamped = value < 1 ? 1 : (value > _maxValue ? _maxValue : value);

            if (clamped != value)
            {
                InputField.text = clamped.ToString();
            }

            ValueChangedDelegateEvent?.Invoke();
        }
    }
}
