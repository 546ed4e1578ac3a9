/*
 * Takes the number of runs typed into the input field, hides this popup, and passes the count to
 * the dungeon stage popup as a fast run.
 */
using DalleMex.Common;
using DalleMex.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class BattleCountPopup : Behaviour
    {
        public DungeonBehaviour DungeonBehaviour;
        public TextMeshProUGUI Caption;
        public InputFieldElement InputField;
        public Slider Slider;
        public PriceButtonElement BattleButton;

        public void OnBattleClicked()
        {
            OnCloseClicked();

            // The field's long value is cast to int to match the run count that OnFastCountChosen
            // takes.
            int count = (int)InputField.GetLongValue();
            DungeonBehaviour.DungeonStagePopup.OnFastCountChosen(count);
        }

        public void OnCloseClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
