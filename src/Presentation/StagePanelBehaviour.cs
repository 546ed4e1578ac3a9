/*
 * Stage header panel. Localize writes the fixed label, and both SetStage overloads show "Stage "
 * plus the value, so SetStage(3) shows "Stage 3".
 */
using TMPro;

namespace DalleMex.Presentation
{
    public class StagePanelBehaviour : Behaviour
    {
        public TextMeshProUGUI StageValue;
        public TextMeshProUGUI StageText;
        public WavesBarBehaviour WavesBarBehaviour;

        protected override void Localize()
        {
            base.Localize();
            StageText.text = "Stage";
        }

        public void SetStage(int currentStage)
        {
            StageValue.text = "Stage " + currentStage;
        }

        public void SetStage(string currentStage)
        {
            StageValue.text = "Stage " + currentStage;
        }
    }
}
