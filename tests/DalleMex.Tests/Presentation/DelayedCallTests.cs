using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class DelayedCallTests
    {
        [Fact]
        public void TheActionFiresOnceTheClockPassesItsDelay()
        {
            int calls = 0;
            DelayedCall.To(() => calls++, 0.5f);

            for (int frame = 0; frame < 12; frame++)
            {
                Runtime.Step(1f / 30f);
            }
            int beforeDelay = calls;
            for (int frame = 0; frame < 6; frame++)
            {
                Runtime.Step(1f / 30f);
            }

            Assert.Equal(0, beforeDelay);
            Assert.Equal(1, calls);
        }
    }
}
