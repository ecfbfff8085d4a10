using Algorithm;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class GPSSignalTests
    {
        [Theory]
        [InlineData(DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG, "", 116.5f)]
        [InlineData(DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL, "m/s", 10f)]
        [InlineData(DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL, "km/h", 36f)]
        public void EachGPSSignalTakesItsFieldOfTheRecord(DHTypeDefine.GPS_SIGNAL_INDEX type, string unit, float expected)
        {
            GPS_PARAM param = new GPS_PARAM();
            param.FilterUsePos.fltLONG = 116.5f;
            param.FilterUsePos.fltLAT = 39.9f;
            param.nTrackCount = 7;
            param.fltVel3D = 10f;
            param.fltTemperature = 12.5f;
            GPSSignal signal = new GPSSignal();
            signal.GetGPSAttri().m_nGPSType = (int)type;
            signal.SetUnit(unit);
            Assert.Equal(expected, signal.GetGPSValue(param), 4);
        }
    }
}
