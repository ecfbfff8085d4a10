using Algorithm;
using Channel;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    [Collection("FuntionLib.Funtion")]
    public class TimeGroupThermoTests
    {
        // A thermocouple channel as the device's reply loads it, with its time group, algorithm and signal, and a packet of
        // its readings (mV).
        [Fact]
        public void TheThermocoupleTypeAndColdJunctionOfTheReplyConvertTheReadings()
        {
            ChannelGroup group = OnlineChannels.AnalogGroup(200, 1);
            // thermocouple (6), type J (3), cold junction at 20 C
            Assert.True(group.GetAllChannel()[0].ParseXML("<Channel><MeasureType>6</MeasureType><MeasureInfo><ThermoType>3</ThermoType>"
                + "<CoolTemperature>20</CoolTemperature></MeasureInfo></Channel>"));
            OnlineChannels thermo = new OnlineChannels(group, "thermo");
            thermo.Start();

            // type J gives 5.269 mV at 100 C and 1.019 mV at 20 C (IEC 60584-1)
            float[] block = new float[200];
            for (int i = 0; i < block.Length; i++)
                block[i] = 4.250f;
            thermo.Feed(block);

            float[] y = null, x = null;
            Assert.Equal(200, thermo.Signals[0].ReadSerialDataFromBuffer(0, 0, 200, ref y, ref x, false));
            Assert.Equal(100f, y[100], 1);
        }
    }
}
