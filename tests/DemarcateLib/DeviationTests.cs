using System;
using System.Collections.Generic;
using System.Reflection;
using DORVAREN.Demarcate;
using Xunit;

namespace Tests.DemarcateLibTests
{
    // The voltage and strain value calibrations show a standard deviation beside each reading. The handler keeps 20% more
    // readings than the item's batch (plus the settling delay, AVoltageValueEventHandler.AnalyzeDataBuffer), averages the
    // newest batch, and CalVir gives the spread of that batch about its mean.
    public class DeviationTests
    {
        [Theory]
        [InlineData("DORVAREN.Demarcate.VoltageValueError.VoltageValueEventBatchHandler")]
        [InlineData("DORVAREN.Demarcate.StrainValue.StrainValueEventSingleHandler")]
        public void TheDeviationOfTheNewestBatchIsTakenOverThatBatch(string handlerType)
        {
            Type type = typeof(ADemarcateEventHandler).Assembly.GetType(handlerType);
            ADemarcateEventHandler handler = (ADemarcateEventHandler)Activator.CreateInstance(type, true);
            handler.CurrentDemarcateItem = new DemarcateItem { AverageBatch = 10 };
            // 12 readings held for a batch of 10; the newest 10 swing 1 either side of their mean 5
            MeasureValueBuffer buffer = new MeasureValueBuffer
            {
                MeasureValues = new List<float> { 5f, 5f, 6f, 4f, 6f, 4f, 6f, 4f, 6f, 4f, 6f, 4f },
                AverageValue = 5f,
                MeasureCount = 10
            };

            MethodInfo calVir = type.GetMethod("CalVir", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(1.0, (double)calVir.Invoke(handler, new object[] { buffer }), 3);
        }
    }
}
