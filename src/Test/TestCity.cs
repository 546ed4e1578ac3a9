// ReSharper disable once CheckNamespace
namespace DalleMex.Test
{
    public class TestCity : TestBotTest
    {
        public TestCity()
        {
        }

        public override void Execute()
        {
            // Each pair of clicks opens a building from Canvas Buildings and then leaves through
            // that screen's HomeButton; the Restart dialog is instead closed with CloseButton in
            // ResetCampaign. Every click waits 2.5 s and gets one retry if its button is not found
            // yet.
            AddClick("Canvas Buildings", "Campaign", 2.5f);
            AddClick("Campaign", "HomeButton", 2.5f);
            AddClick("Canvas Buildings", "Tower", 2.5f);
            AddClick("Tower", "HomeButton", 2.5f);
            AddClick("Canvas Buildings", "Blacksmith", 2.5f);
            AddClick("Blacksmith", "HomeButton", 2.5f);
            AddClick("Canvas Buildings", "Market", 2.5f);
            AddClick("Market", "HomeButton", 2.5f);
            AddClick("Canvas Buildings", "Storage", 2.5f);
            AddClick("Storage", "HomeButton", 2.5f);
            AddClick("Canvas Buildings", "Restart", 2.5f);
            AddClick("ResetCampaign","CloseButton", 2.5f);
            AddClick("Canvas Buildings", "Summon", 2.5f);
            AddClick("SummonBehaviour", "HomeButton",2.5f);
            AddClick("Canvas Buildings", "Altar", 2.5f);
            AddClick("AltarBehaviour", "HomeButton",2.5f);
            AddClick("Canvas Buildings", "Heroes", 2.5f);
            AddClick("HeroesBehaviour", "HomeButton", 2.5f);
            AddClick("Canvas Buildings", "Dungeon", 2.5f);
            AddClick("Dungeon", "HomeButton", 2.5f);

            // All 20 clicks are queued first; base.Execute then runs them in order.
            base.Execute();
        }
    }
}
