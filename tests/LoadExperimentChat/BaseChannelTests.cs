extern alias LoadExperimentChat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Algorithm;
using Channel;
using Tests.AnalysisTimeTests;
using Xunit;
using LE = LoadExperimentChat::ViewControl;

namespace Tests.LoadExperimentChatTests
{
    public class BaseChannelTests
    {
        static Signal Source()
        {
            Signal signal = new Signal();
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSampleFreq(100f);
            signal.SetUnit("kN");
            signal.ChangeSignalName("Load");
            return signal;
        }

        static LE.SignalValue Value(float value, float seconds)
        {
            return new LE.SignalValue { Value = value, m_BackUpValue = value, m_XValue = seconds, SampleStatus = "S", GetValueTime = "t" };
        }

        [Fact]
        public void RealTimeCellShowsTheNewestPointRoundedToThreeDecimals()
        {
            Signal signal = Source();
            LE.BaseChannel channel = new LE.BaseChannel(signal, LE.NameType.ChannelName);
            Assert.Equal("Load", channel.DisplayName);
            Assert.Equal("kN", channel.ChannelUnit);

            signal.SaveSerialDataToBuffer(0, 0, 3, new float[] { 1f, 2f, 3.14159f }, 0, true);
            signal.FireDataChangedEvent(true);

            Assert.Equal(3.142f, channel.RealTimeValue.Value, 4);
        }

        [Fact]
        public void RegressionReplacesTheValuesAndUndoRestoresTheMeasuredOnes()
        {
            LE.BaseChannel channel = new LE.BaseChannel(Source(), LE.NameType.ChannelName);
            channel.SignalValues.Add(Value(1f, 0f));
            channel.SignalValues.Add(Value(5f, 1f));

            channel.LineRegress(2f, 10f);
            Assert.Equal(10f, channel.SignalValues[0].Value);
            Assert.Equal(12f, channel.SignalValues[1].Value);
            Assert.True(channel.GetLineRegressInfo().m_IsRegress);

            channel.HuiGuiCheXiao();
            Assert.Equal(1f, channel.SignalValues[0].Value);
            Assert.Equal(5f, channel.SignalValues[1].Value);
            Assert.False(channel.GetLineRegressInfo().m_IsRegress);
            Assert.Equal(2f, channel.GetLineRegressInfo().m_Slop);
        }

        // Readings of a stored load channel (10 + 4t at 100 Hz, stored as AnalysisTime.SaveAnalogRebackData stores it)
        // taken at 0.5, 1.5 and 2 s as MainPanel.AddValue takes them, then "Linear regression" as
        // LineRegressWindow.Regress applies the fit.
        [Fact]
        public void RegressionOfReadingsTakenAtTheirTimes_GivesTheLineAtEachReadingsTime()
        {
            StoredRun run = new StoredRun(100, (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, null);
            run.Channel.m_fltADtoMVCoef = 1;
            TimeGroup group;
            TimeSignal load = run.AddTimeSignal(out group);
            group.PrepareSample(new Sample_Info { m_IsSampling = true });
            float[] samples = Enumerable.Range(0, 201).Select(i => 10f + 4f * i / 100f).ToArray();
            byte[] block = new byte[samples.Length * sizeof(float)];
            Buffer.BlockCopy(samples, 0, block, 0, block.Length);
            group.SaveAnalogData(0, 0, 0, samples.Length, block, 0);
            run.Collect.SetTotalDataCount(100, samples.Length);
            group.StopSample();

            LE.BaseChannel channel = new LE.BaseChannel(load, LE.NameType.ChannelName);
            foreach (long pos in new long[] { 50, 150, 200 })
                channel.AddValue(pos, "S", "t");
            Assert.Equal(new[] { 12f, 16f, 18f }, channel.SignalValues.Select(v => v.Value));

            channel.LineRegress(channel.SignalValues.ToList());
            Assert.Equal(4f, channel.GetLineRegressInfo().m_Slop, 3);
            Assert.Equal(10f, channel.GetLineRegressInfo().m_Intercept, 3);
            Assert.Equal(new[] { 12f, 16f, 18f }, channel.SignalValues.Select(v => (float)Math.Round(v.Value, 3)));
            group.CloseAllFile();
        }

        [Fact]
        public void TakenValuesComeBackFromTheLayoutInOrder()
        {
            LE.BaseChannel channel = new LE.BaseChannel(Source(), LE.NameType.ChannelName);
            channel.SignalValues.Add(Value(1.5f, 0.5f));
            channel.SignalValues.Add(new LE.SignalValue { Value = 2.25f, m_DataPos = 300, m_IsAve = true, m_AveCount = 10, SampleStatus = "B", GetValueTime = "12:00" });

            XmlDocument doc = new XmlDocument();
            XmlElement values = doc.CreateElement("Values");
            doc.AppendChild(values);
            channel.SaveGetValueLayOut(values);

            List<LE.SignalValue> loaded = LE.BaseChannel.LoadGetValueLayOut(values);
            Assert.Equal(2, loaded.Count);
            Assert.Equal(1.5f, loaded[0].Value);
            Assert.Equal(0.5f, loaded[0].m_XValue);
            Assert.False(loaded[0].m_IsAve);
            Assert.Equal(2.25f, loaded[1].Value);
            Assert.Equal(300, loaded[1].m_DataPos);
            Assert.True(loaded[1].m_IsAve);
            Assert.Equal(10, loaded[1].m_AveCount);
            Assert.Equal("B", loaded[1].SampleStatus);
            Assert.Equal("12:00", loaded[1].GetValueTime);

            Assert.Empty(LE.BaseChannel.LoadGetValueLayOut(doc.CreateElement("Values")));
        }

        [Fact]
        public void RegressionInfosMatchBySerialAndStressFlag()
        {
            LE.LineRegressInfo a = new LE.LineRegressInfo { m_SignalSerial = "1", m_IsYingLi = true };
            Assert.True(LE.LineRegressInfo.IsSameLineRegressInfo(a, new LE.LineRegressInfo { m_SignalSerial = "1", m_IsYingLi = true, m_Slop = 3 }));
            Assert.False(LE.LineRegressInfo.IsSameLineRegressInfo(a, new LE.LineRegressInfo { m_SignalSerial = "1", m_IsYingLi = false }));
            Assert.False(LE.LineRegressInfo.IsSameLineRegressInfo(a, new LE.LineRegressInfo { m_SignalSerial = "1" }));
            Assert.False(LE.LineRegressInfo.IsSameLineRegressInfo(a, new LE.LineRegressInfo { m_SignalSerial = "2", m_IsYingLi = true }));
        }
    }
}
