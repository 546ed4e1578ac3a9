using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    /// <summary>
    /// Sort options as toggles; option ids start at 1, in the order of the toggles.
    /// </summary>
    public class SortElement : Behaviour
    {
        public event Action<int> OptionClickedEvent;

        public Toggle[] Options;
        public TextMeshProUGUI[] Labels;

        /// <summary>
        /// Selects the option without raising OptionClickedEvent.
        /// </summary>
        public void ToggleFromCode(int optionId)
        {
            for (int i = 0; i < Options.Length; i++)
            {
                Options[i].isOn = i + 1 == optionId;
            }
        }

        public void Localize(List<string> optionNames)
        {
            for (int i = 0; i < Labels.Length && i < optionNames.Count; i++)
            {
                Labels[i].text = optionNames[i];
            }
        }

        /// <summary>
        /// Click handler of an option.
        /// </summary>
        public void OnOptionClicked(int optionId)
        {
            ToggleFromCode(optionId);
            OptionClickedEvent?.Invoke(optionId);
        }
    }
}
