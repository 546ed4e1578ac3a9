/*
 * Tutorial step that opens the popup named by the step id and passes the tutorial parameters as
 * generically named properties. ParseParameters keeps a reference to the parameter list, and
 * Execute turns it into name-value pairs for the popup model.
 */
using DalleMex.FightCore;

namespace DalleMex.Presentation
{
    public class OpenPopupTutorialAction : TutorialAction
    {
        private Popup _popup;
        private System.Collections.Generic.List<string> _parameters;

        protected override void ParseParameters(string id, System.Collections.Generic.List<string> parameters)
        {
            base.ParseParameters(id, parameters);

            _popup = FightCore.FightUtils.ToEnum<Popup>(id);
            // The list reference is stored as is, so Execute reads its contents as they are when
            // Execute runs.
            _parameters = parameters;
        }

        protected override void Execute()
        {
            base.Execute();

            System.Collections.Generic.List<UnknownPopupProperty> unknownPopupProperties =
                new System.Collections.Generic.List<UnknownPopupProperty>();

            for (var i = 0; i < _parameters.Count; i++)
            {
                // Names are positional: three parameters yield p0, p1 and p2, in parameter order.
                unknownPopupProperties.Add(new UnknownPopupProperty
                {
                    Name = "p" + i,
                    Value = _parameters[i]
                });
            }

            UnknownPopupProperties unknownProperties = new UnknownPopupProperties
            {
                Properties = unknownPopupProperties
            };

            PresentationContext.PopupModel.OpenPopupWithUnknownProperties(_popup, unknownProperties);
        }
    }
}
