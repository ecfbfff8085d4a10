extern alias DetectairconditionExChat;
using System;
using Algorithm;
using Xunit;
using AirconditionParam = DetectairconditionExChat::ViewControl.AirconditionParam;
using DetectCtrlAttri = DetectairconditionExChat::ViewControl.DetectCtrlAttri;
using DetectSignal = DetectairconditionExChat::ViewControl.DetectSignal;
using SetupParam = DetectairconditionExChat::ViewControl.SetupParam;

namespace Tests.DetectairconditionExChatTests
{
    /// <summary>
    /// The detection chart follows each live channel with a DetectSignal: new samples of the source
    /// are copied (or high-pass filtered) into its own buffer, and the table row shows the
    /// statistics of the screen, its total column being the statistic chosen in the settings.
    /// </summary>
    public class DetectSignalTests
    {
        private static Signal LiveSource(float[] data)
        {
            Signal source = new Signal();
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.Reset();
            source.SetValid(0);
            source.SetSampleFreq(1000f);
            source.SetUnit("Pa");
            source.SetOnLineStatus(true);
            source.SaveSerialDataToBuffer(0, 0, data.Length, data, 0, null, 0, true);
            return source;
        }

        private static AirconditionParam Param(int curveDataType)
        {
            AirconditionParam param = new AirconditionParam();
            param.m_SetupParam = new SetupParam();
            param.m_CtrlAttri = new DetectCtrlAttri();
            param.m_CtrlAttri.m_nCurveDataType = curveDataType;
            param.m_CtrlAttri.m_nTotalStatSel = (int)AirconditionParam.PARAM_TOTALSTAT.PEAK_VALUE;
            param.SignalType = (int)AirconditionParam.SIGNAL_TYPE.SIGNAL_TIME;
            return param;
        }

        [Fact]
        public void LiveSamplesGiveTheRowsMaximumMinimumAndPeakTotal()
        {
            float[] data = new float[1000];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)(0.5 + 2.0 * Math.Sin(2 * Math.PI * 50 * i / 1000.0 + 0.1));
            data[300] = 3.0f;
            data[700] = -2.0f;
            Signal source = LiveSource(data);
            DetectSignal detect = DetectSignal.CreateDetectSignal(source, Param((int)AirconditionParam.CURVE_DATA_TYPE.DATA_ORIGINAL));

            source.FireDataChangedEvent();
            detect.CalcTimeStat(0, 0, 1000);

            Assert.Equal("3Pa", detect.TableContent.MaxValue);
            Assert.Equal("-2Pa", detect.TableContent.MinValue);
            Assert.Equal("3Pa", detect.TableContent.PeakValue);
            Assert.Equal(detect.TableContent.PeakValue, detect.TableContent.TotalValue);
        }

        [Fact]
        public void FilteredCurveDropsTheOffsetBelowTheLowerCutoff()
        {
            float[] data = new float[4000];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)(5.0 + Math.Sin(2 * Math.PI * 50 * i / 1000.0));
            Signal source = LiveSource(data);
            DetectSignal detect = DetectSignal.CreateDetectSignal(source, Param((int)AirconditionParam.CURVE_DATA_TYPE.DATA_FILTERED));

            source.FireDataChangedEvent();
            float[] y = null, x = null;
            Assert.Equal(1000, detect.ReadSerialDataFromBuffer(0, 3000, 1000, ref y, ref x));
            double mean = 0;
            foreach (float v in y) mean += v;
            mean /= y.Length;
            // 50 whole periods of the 50 Hz sine: the offset of 5 lies below the 3 Hz lower
            // cutoff and is taken out, the sine swings about zero
            Assert.InRange(mean, -0.1, 0.1);
            Assert.Contains(y, v => v < -0.5f);
        }
    }
}
