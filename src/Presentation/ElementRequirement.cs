/*
 * Fulfilled when the quest's element text equals the text of the hero's element.
 */
namespace DalleMex.Presentation
{
    public class ElementRequirement : QuestRequirement
    {
        public override bool IsFulfilled(Game.IHeroDataReadOnly hero)
        {
            return _questDefinition.element == hero.GetElement().ToString();
        }
    }
}
