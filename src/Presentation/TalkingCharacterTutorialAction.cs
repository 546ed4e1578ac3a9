/*
 * Tutorial step that opens the talking-character popup and fires a custom trigger when the player
 * clicks. ParseParameters fills one properties object from the id and parameters. Execute attaches
 * the click handler to the signal stored in those properties, then opens the popup with them.
 */
using Shared.Utils;

namespace DalleMex.Presentation
{
    public class TalkingCharacterTutorialAction : TutorialAction
    {
        private readonly TalkingCharacter.TalkingCharacterProperties _properties =
            new TalkingCharacter.TalkingCharacterProperties();

        private readonly Signal _signalUserClicked = new Signal();
        private string _customActionOnClick;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            // The id names the character prefab. The remaining values follow in this order: text,
            // side, weapon, click trigger, mind-control flag, scale and bubble type.
            _properties.CharacterPrefabId = id;
            _properties.Text = GetNextString();
            _properties.IsLeft = GetNextBool();
            _properties.WeaponId = GetNextString();
            // The popup receives the signal through the properties, and that is how a click
            // reaches OnUserClicked.
            _properties.Callback = _signalUserClicked;
            _customActionOnClick = GetNextString();
            _properties.IsMindcontrolled = GetNextBool();
            _properties.Scale = GetNextFloat();
            _properties.BubbleType = GetNextString();
        }

        protected override void Execute()
        {
            base.Execute();

            _signalUserClicked.AddOnce(OnUserClicked);

            PresentationContext.PopupModel.OpenPopup(Popup.TalkingCharacter, _properties);
        }

        private void OnUserClicked()
        {
            EventAggregator.Trigger(new TutorialCustomTriggerEvent
            {
                TriggerAction = _customActionOnClick
            });
        }
    }
}
