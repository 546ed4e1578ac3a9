/*
 * Base requirement check: SetDefinition stores the quest definition that subclasses compare heroes
 * against, and the base IsFulfilled is always false.
 */
using DalleMex.Game;

namespace DalleMex.Presentation
{
    public class QuestRequirement
    {
        protected GuildQuestDefData _questDefinition;

        public virtual bool IsFulfilled(IHeroDataReadOnly hero)
        {
            return false;
        }

        public void SetDefinition(GuildQuestDefData questDefinition)
        {
            _questDefinition = questDefinition;
        }
    }
}
