/*
 * Fulfilled when the hero's stars exactly equal the quest's star count.
 */
namespace DalleMex.Presentation
{
    public class StarsRequirement : QuestRequirement
    {
        public override bool IsFulfilled(Game.IHeroDataReadOnly hero)
        {
            return _questDefinition.stars == hero.GetStars();
        }
    }
}
