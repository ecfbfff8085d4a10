extern alias ScaleCliqueChat;
using System.Collections.Generic;
using Algorithm;
using Channel;
using Xunit;
using ParamType = ScaleCliqueChat::ViewControl.ParamType;
using WPFParam = ScaleCliqueChat::ViewControl.WPFParam;

namespace Tests.ScaleCliqueChatTests
{
    public class WPFParamTests
    {
        static Signal AnalogSignal(string serial)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSerialNumber(serial);
            signal.GetAttri().m_SignalType = SIGNAL_TYPE.SIGNAL_ANALOG;
            signal.GetAttri().m_IsRealTime = true;
            signal.SetSampleFreq(4);
            return signal;
        }

        // A PWM channel whose alarm watches one analog signal: the average of 4 points outside [0, 5] trips it.
        static WPFParam PwmChannel(Signal source, bool alarmRespone)
        {
            HardChannel channel = new HardChannel();
            channel.m_nChannelStyle = (int)CHANNEL_STYLE.CHAN_STYLE_BOBACK_GT216;
            PWMChnParam pwmParam = new PWMChnParam();
            pwmParam.m_lstAlarmInfo.Add(new IOChnAlarmInfo
            {
                m_nSignalType = source.GetSignalType(),
                m_SignalSerial = source.GetSerialNumber(),
                m_fltRefUpValue = 5,
                m_fltRefLowValue = 0,
                m_nAvgDataCount = 4,
            });
            channel.m_MeasureInfo = pwmParam;

            PWMSignal pwm = new PWMSignal();
            pwm.UpdateSignalAttri(channel, new ChannelGroup());
            WPFParam param = new WPFParam { m_HardChannel = channel, m_Signal = pwm };
            param.RefreshParam();
            param.AlarmRespone = alarmRespone;
            param.ModifyOutTrigParam(ParamType.IsAlarmResponse);

            pwm.SetBindSignal(new List<Signal> { source }, null);
            pwm.PrepareSample();
            return param;
        }

        [Fact]
        public void AlarmStatus_TripsWhenTheAverageRisesAboveTheUpperLimit_NotBelow()
        {
            Signal source = AnalogSignal("a1");
            WPFParam param = PwmChannel(source, false);

            source.SaveSerialDataToBuffer(0, 0, 4, new float[] { 1, 2, 3, 4 });
            source.FireDataChangedEvent(true);
            Assert.False(param.GetAlarmStatus());

            source.SaveSerialDataToBuffer(0, 4, 4, new float[] { 4, 6, 6, 6 });
            source.FireDataChangedEvent(true);
            Assert.True(param.GetAlarmStatus());
        }
    }
}
