extern alias BaseDraw;
extern alias DigitalChat;
using System;
using System.Reflection;
using Algorithm;
using BaseGetSignalValue = BaseDraw::ViewControl.BaseGetSignalValue;
using Xunit;

namespace Tests.DigitalChatTests
{
    public class NewGetDigitalSignalValueTests
    {
        // a live time signal at 100 Hz: 50 samples, 0.1 s windows of 10
        internal static Signal LiveSignal(float[] data)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.SetSampleFreq(100);
            signal.Reset();
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return signal;
        }

        // the readout's value source, as NewDigitalChatView.AddController makes it (internal)
        static BaseGetSignalValue Readout(Signal signal, int statType, bool balanced)
        {
            Type t = typeof(DigitalChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.NewGetDigitalSignalValue");
            BaseGetSignalValue value = (BaseGetSignalValue)Activator.CreateInstance(t, true);
            value.m_SelectSignal = signal;
            value.SetStatType(statType);
            value.SetIntervalTime(0.1);
            t.GetMethod("SetIsBalance").Invoke(value, new object[] { balanced });
            t.GetMethod("SetDotLen").Invoke(value, new object[] { 2 });
            return value;
        }

        static string Shown(BaseGetSignalValue value)
        {
            value.GetDataFromSignal();
            return (string)value.GetType().GetMethod("GetStrCurrentValue").Invoke(value, null);
        }

        [Fact]
        public void LiveReadout_ShowsTheLastWindowsMaximumWithTheSetDecimals()
        {
            float[] data = new float[50];
            for (int i = 0; i < data.Length; i++)
                data[i] = i % 10 == 3 ? 7.25f : 1f;
            data[43] = 9.5f;

            Assert.Equal(9.5.ToString("0.00"), Shown(Readout(LiveSignal(data), (int)DigitalChat::ViewControl.ValueType.Max, true)));
            Assert.Equal(1.0.ToString("0.00"), Shown(Readout(LiveSignal(data), (int)DigitalChat::ViewControl.ValueType.Min, true)));
            // the instant value is the newest sample
            Assert.Equal(1.0.ToString("0.00"), Shown(Readout(LiveSignal(data), (int)DigitalChat::ViewControl.ValueType.Instant, true)));
        }

        [Fact]
        public void UnbalancedChannel_ShowsTheNoBalanceTextInsteadOfANumber()
        {
            float[] data = new float[50];
            for (int i = 0; i < data.Length; i++)
                data[i] = 3f;

            Assert.Equal(ObdeVio.MultiLanguage.GetText(7336), Shown(Readout(LiveSignal(data), (int)DigitalChat::ViewControl.ValueType.Max, false)));
        }

        [Fact]
        public void NtpChannel_ShowsTheMillisecondsThenTheNanosecondsWithinThem()
        {
            // the stored value counts microseconds: 0.723350 s
            Signal signal = LiveSignal(new float[] { 723350f });
            signal.SetMeasureType(SignalAttri.MEASURE_TYPE_NTP_REFTIME, 0);
            Assert.EndsWith(".723.350000", Shown(Readout(signal, (int)DigitalChat::ViewControl.ValueType.Instant, true)));
            // the chart cursor shows it alike
            Assert.EndsWith(".723.350000", new Display.GetStringValue_NTPTime().GetValue(723350, 0, 0));
        }
    }
}
