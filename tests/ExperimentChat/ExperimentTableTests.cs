extern alias ExperimentChat;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using ObdeVio;
using Xunit;
using BaseChannel = ExperimentChat::ViewControl.BaseChannel;
using NameType = ExperimentChat::ViewControl.NameType;
using SignalValue = ExperimentChat::ViewControl.SignalValue;

namespace Tests.ExperimentChatTests
{
    /// <summary>
    /// The experiment chart's table: one row per channel, one cell per value taken from the channel's
    /// current (real or balance) value, shown with the channel's digits (the table and chart views are
    /// WPF, which Mono cannot load; these are the channel rows under them).
    /// </summary>
    public class ExperimentTableTests
    {
        static Signal Source(string name, string unit)
        {
            Signal signal = new Signal();
            signal.ChangeSignalName(name);
            signal.SetUnit(unit);
            return signal;
        }

        [Fact]
        public void TakenValuesAreShownWithTheChannelDigitsAndReformattedFromFullPrecision()
        {
            BaseChannel channel = new BaseChannel(Source("Load", "kN"), NameType.ChannelName, 2, 0);
            Assert.Equal("Load", channel.DisplayName);
            Assert.Equal("kN", channel.ChannelUnit);

            channel.RealOrBalanceValue.YValue = 12.3456f;
            channel.AddValue(100, "S1", "10:00:01");
            channel.RealOrBalanceValue.YValue = -0.5f;
            channel.AddValue(200, "S2", "10:00:02");

            Assert.Equal(2, channel.SignalValues.Count);
            Assert.Equal("12.35", channel.SignalValues[0].Value);
            Assert.Equal(12.35f, channel.SignalValues[0].YValue);
            Assert.Equal("S2", channel.SignalValues[1].SampleStatus);
            Assert.Equal("-0.50", channel.SignalValues[1].Value);

            // more digits come from the kept full value, not from the rounded text
            channel.ChangeDigitalCount(3);
            Assert.Equal("12.346", channel.SignalValues[0].Value);
        }

        [Fact]
        public void TextThatIsNoNumberKeepsItsFormWhenTheDigitsChange()
        {
            BaseChannel channel = new BaseChannel(Source("Load", "kN"), NameType.ChannelName, 2, 0);
            channel.RealOrBalanceValue.m_BackUpValue = "--";
            channel.ChangeDigitalCount(4);
            Assert.Equal("--", channel.RealOrBalanceValue.Value);
        }

        [Fact]
        public void AChannelWithNoNameShowsTheFixedText()
        {
            BaseChannel channel = new BaseChannel(Source("", "kN"), NameType.ChannelName, 2, 0);
            Assert.Equal(MultiLanguage.GetText(38792), channel.DisplayName);
        }

        [Fact]
        public void DeletingARecordPastTheLastIsIgnored()
        {
            BaseChannel channel = new BaseChannel(Source("Load", "kN"), NameType.ChannelName, 1, 0);
            channel.RealOrBalanceValue.YValue = 1f;
            channel.AddValue(0, "S1", "t1");
            channel.DealRecord(1);
            Assert.Single(channel.SignalValues);
            channel.DealRecord(0);
            Assert.Empty(channel.SignalValues);
        }

        [Fact]
        public void SavedValuesLoadBackWithTheFirstValuesPositionStatusAndTime()
        {
            var values = new List<SignalValue>
            {
                new SignalValue { m_DataPos = 7, SampleStatus = "S1", GetValueTime = "t1", YValue = 1.5f, Value = "1.50", m_BackUpValue = "1.5" },
                new SignalValue { m_DataPos = 9, SampleStatus = "S2", GetValueTime = "t2", YValue = 2f, Value = "2.00", m_BackUpValue = "2" },
            };
            using (var writer = new StreamWriter(new MemoryStream()))
            {
                SignalValue.SaveLayOut(writer, values);
                writer.Flush();
                writer.BaseStream.Position = 0;
                string line = new StreamReader(writer.BaseStream).ReadLine();

                List<SignalValue> loaded = SignalValue.LoadLayOut(line);
                Assert.Equal(2, loaded.Count);
                Assert.Equal(7, loaded[1].m_DataPos);
                Assert.Equal("S1", loaded[1].SampleStatus);
                Assert.Equal("2.00", loaded[1].Value);
                Assert.Equal(2f, loaded[1].YValue);
                Assert.Equal("2", loaded[1].m_BackUpValue);
            }
        }

        [Fact]
        public void ALoadedSegmentWithTooFewFieldsThrows()
        {
            Assert.Empty(SignalValue.LoadLayOut("7,S1,t1"));
            Assert.Throws<System.IndexOutOfRangeException>(() => SignalValue.LoadLayOut("7,S1,t1|1.5,1.50"));
        }
    }
}
