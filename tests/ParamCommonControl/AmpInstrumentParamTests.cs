using System.Collections.Generic;
using ParamCommonControl;
using Xunit;

namespace Tests.ParamCommonControlTests
{
    public class AmpInstrumentParamTests
    {
        [Fact]
        public void IntegralUnitsFollowTheIntegralType()
        {
            Assert.Equal(new List<string> { "mm/s", "cm/s", "m/s" }, AmpInstrumentParam.GetIntergralUnitList(1, "m/s²"));
            Assert.Equal("μm", AmpInstrumentParam.GetDefaultIntegralUnitCoief(2, "m/s²"));
            //不积分时只有工程单位本身
            Assert.Equal(new List<string> { "g" }, AmpInstrumentParam.GetIntergralUnitList(0, "g"));
        }
    }
}
