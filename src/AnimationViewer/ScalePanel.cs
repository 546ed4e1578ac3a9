/*
 * Maps a slider that moves in whole steps to the selected hero's scale. The scale is Slider.value
 * times StepSize; it is shown in the label and applied to the selected container. Selecting a slot
 * moves the slider back to the step closest to that hero's current scale.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DalleMex.Presentation;
// ReSharper disable once CheckNamespace

namespace DalleMex.AnimationViewer
{
    public class ScalePanel : MonoBehaviour
    {
        public float StepSize;
        public TextMeshProUGUI Text;
        public SlotSelector SlotSelector;
        public Slider Slider;
		
        private string _catId;
		
        // Use this for initialization
        private void Start()
        {
            // Caps the scale at 5. For example, a StepSize of 0.1 gives a maxValue of 50.
            Slider.maxValue = 5 / StepSize;
            // The listener is added after this line, so the starting value has to be applied once
            // by hand.
            OnValueChanged();
            Slider.onValueChanged.AddListener(_ => OnValueChanged());

            SlotSelector.SignalSlotClicked.Add(OnSlotSelected);
        }

        private void OnValueChanged()
        {
            float scale = Slider.value * StepSize;
            Text.text = "Scale: " + scale;
            SlotSelector.SelectedHeroUiContainer.SetScale(scale, 0f);
        }

        private void OnSlotSelected(HeroUIContainer heroUiContainer)
        {
            float scale = heroUiContainer.GetScale();
            // The scale is rounded to a whole step: 1.27 with a StepSize of 0.1 gives 13. If that
            // changes Slider.value, onValueChanged fires and applies a scale of 1.3.
            int sliderValue = Mathf.RoundToInt(scale / StepSize);
            Slider.value = sliderValue;
        }
    }
}
