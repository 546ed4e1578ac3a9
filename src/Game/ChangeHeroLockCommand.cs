/*
 * Sets or clears one lock flag on a hero. The input carries the hero id, a numeric lock id and the
 * new value, and the hero model applies them.
 */
using Newtonsoft.Json;
using DalleMex.Common;

namespace DalleMex.Game
{
    public struct ChangeHeroLockCommandInputData : ICommandInputData
    {
        public int HeroInstId;
        public int LockId;
        public bool Value;
        
        public string GetCommandName()
        {
            return "hero:change_lock";
        }
    }
    
    public class ChangeHeroLockCommandOutputData : CommandOutputData
    {
        public ChangeHeroLockCommandOutputData()
        {
        }
    }
    
	public class ChangeHeroLockCommand : GameCommand 
	{
		public override ICommandOutputData  ExecuteInputData(GameContext gameContext, ICommandInputData actionData) {
			
			ChangeHeroLockCommandInputData loadExpeditionInput = (ChangeHeroLockCommandInputData)actionData;
			ChangeHeroLockCommandOutputData commandOutputData = new ChangeHeroLockCommandOutputData();
			
			gameContext.HeroModel.ChangeHeroLock(
				loadExpeditionInput.HeroInstId,
				(HeroLock)loadExpeditionInput.LockId, 
				loadExpeditionInput.Value);
			
			return commandOutputData;
		}

	}
}
