// ReSharper disable once CheckNamespace
namespace DalleMex.Test
{
    public class TestStartProfileSelect : TestBotTest
    {
        public TestStartProfileSelect()
        {
        }

        public override void Execute()
        {
            // One step: after 1.5 s, clicks Default under Start Selector.
            AddClick("Start Selector", "Default", 1.5f);
            base.Execute();
        }
    }
}
