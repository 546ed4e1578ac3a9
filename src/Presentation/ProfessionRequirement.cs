/*
 * Fulfilled when the quest's profession equals the hero's profession.
 */
namespace DalleMex.Presentation
{
    public class ProfessionRequirement : QuestRequirement
    {
        public override bool IsFulfilled(Game.IHeroDataReadOnly hero)
        {
            return _questDefinition.profession == hero.GetProfession();
        }
    }
}
