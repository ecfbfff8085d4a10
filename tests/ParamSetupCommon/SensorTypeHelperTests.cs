using ParamSetupCommon;
using Xunit;

namespace Tests.ParamSetupCommonTests
{
    public class SensorTypeHelperTests
    {
        // The counter page lists each sensor type by its text and writes the type the chosen text
        // maps back to (parameter 207), so every type's text must lead back to that type.
        [Fact]
        public void EachSensorTypesTextLeadsBackToItsType()
        {
            foreach (SensorTypeEnum type in SensorTypeHelper.SensorTypeDictionary.Keys)
                Assert.Equal((int)type, SensorTypeHelper.GetSensorType(SensorTypeHelper.GetSensorType((int)type)));
            Assert.Equal(3, SensorTypeHelper.SensorTypeDictionary.Count);
        }
    }
}
