extern alias StaticChat;
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;
using Xunit;
using WpfRecord = StaticChat::ViewControl.WpfRecord;
using WpfSignal = StaticChat::ViewControl.WpfSignal;
using DisplayDataType = StaticChat::ViewControl.DisplayDataType;
using RecordValueType = StaticChat::ViewControl.ValueType;

namespace Tests.StaticChatTests
{
    /// <summary>
    /// The static chart takes each channel's value (the latest live sample, or an average over the
    /// stored data), keeps it as a record line in its record file and reads the records back for its
    /// pages and its exports (the table itself is a WPF view Mono cannot load).
    /// </summary>
    public class StaticRecordTests
    {
        /// <summary>The stored (recorded) data of a channel, as the run's file gives it.</summary>
        internal class StoredSignal : Signal
        {
            public float[] Data;
            public override long ReadSerialDataFromFile(int instantIndex, long start, long count, ref float[] lstYData, ref float[] lstXData, bool isNeedX = false)
            {
                long n = Math.Max(0, Math.Min(count, Data.Length - start));
                lstYData = new float[n];
                Array.Copy(Data, start, lstYData, 0, n);
                return n;
            }
        }

        static Signal LiveSignal(params float[] samples)
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSerialNumber("strain1");
            signal.SetSampleFreq(100);
            signal.SetOnLineStatus(true);
            signal.SaveSerialDataToBuffer(0, 0, samples.Length, samples, 0, true);
            return signal;
        }

        [Fact]
        public void TakenValue_IsKeptAsARecordLine_AndReadBack()
        {
            WpfSignal channel = new WpfSignal(null, LiveSignal(0.5f, 1.0f, 1.23456f), 3, DisplayDataType.SignalValue, false);
            channel.GetCurrentPosValue();
            Assert.Equal("1.235", channel.CurrentValue);
            Assert.Equal(2, channel.m_Pos);

            // the bottom table's "take value": one record of every channel's value and position
            WpfRecord record = new WpfRecord();
            record.ValueType = RecordValueType.Point;
            record.InitValues(new[] { channel.CurrentValue }, new[] { channel.m_Pos });
            DateTime taken = new DateTime(2026, 3, 1, 10, 20, 30);
            record.SetGetValueTime(taken);
            record.GongKuangName = "Load 2 kN";
            record.Index = 7;

            string line = record.GetFileStreamString();
            WpfRecord read = new WpfRecord();
            read.LoadLayOut(line);

            Assert.Equal("Load 2 kN", read.GongKuangName);
            Assert.Equal(7, read.Index);
            Assert.Equal(taken.ToBinary(), read.AbsoluteTimeBinary);
            Assert.Equal(RecordValueType.Point, read.ValueType);
            Assert.Equal("1.235", read.SignalValues.Single().Value);
            Assert.Equal(2, read.SignalValues.Single().Pos);
        }

        [Fact]
        public void AveragedRecord_IsTakenAgainFromTheStoredData()
        {
            // 2 s at 100 Hz: 1.0 for the first second, then 3.0
            StoredSignal stored = new StoredSignal { Data = Enumerable.Range(0, 200).Select(i => i < 100 ? 1f : 3f).ToArray() };
            stored.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            stored.SetSampleFreq(100);
            stored.SetTotalDataCount(200);

            WpfRecord record = new WpfRecord();
            record.ValueType = RecordValueType.Ave;
            record.AveDataTakenInterval = 1f;
            record.InitValues(new[] { "0", "0" }, new long[] { 50, 150 });
            record.ReCal(new List<Signal> { stored, stored }, 2);

            // from sample 50, one second is 50 samples of 1.0 and 50 of 3.0
            Assert.Equal("2", record.SignalValues[0].Value);
            // from sample 150 the data ends after 50 samples, so only those are averaged
            Assert.Equal("3", record.SignalValues[1].Value);
        }

        [Fact]
        public void AverageFromPastTheEndOfTheData_KeepsTheRecordedValue()
        {
            StoredSignal stored = new StoredSignal { Data = new float[100] };
            stored.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            stored.SetSampleFreq(100);
            stored.SetTotalDataCount(100);

            WpfRecord record = new WpfRecord();
            record.ValueType = RecordValueType.Ave;
            record.InitValues(new[] { "4.5" }, new long[] { 100 });
            record.ReCal(new List<Signal> { stored }, 1);

            Assert.Equal("4.5", record.SignalValues[0].Value);
        }

        [Fact]
        public void UnbalancedChannel_ShowsTheNotBalancedText_InsteadOfItsValue()
        {
            string notBalanced = MultiLanguage.GetText((int)StaticChat::ViewControl.LType.LangStaticMainView.SPTextNotBalancel);
            Assert.False(string.IsNullOrEmpty(notBalanced));

            WpfSignal shown = new WpfSignal(null, LiveSignal(2f), 2, DisplayDataType.SignalValue, true);
            shown.GetCurrentPosValue();
            shown.SetBalaceData(notBalanced);
            Assert.Equal(notBalanced, shown.CurrentValue);

            // without the balance-result display the value is shown whatever the balance text
            WpfSignal plain = new WpfSignal(null, LiveSignal(2f), 2, DisplayDataType.SignalValue, false);
            plain.GetCurrentPosValue();
            plain.SetBalaceData(notBalanced);
            Assert.Equal("2", plain.CurrentValue);
        }

        [Fact]
        public void AccuracyLibrary_PutsEachChannelOnItsOwnSheet_FourReadingsARow()
        {
            // the accuracy calibration library's template: sheet i holds channel i's readings, four to a row
            Type type = typeof(WpfRecord).Assembly.GetType("ViewControl.AccuracyDemarcateLibSave");
            object save = Activator.CreateInstance(type, true);
            var records = Enumerable.Range(1, 6).Select(i => new List<string> { "a" + i, "b" + i }).ToList();

            var sheet0 = (List<List<string>>)type.GetMethod("GetSheetData").Invoke(save, new object[] { records, 0 });
            var sheet1 = (List<List<string>>)type.GetMethod("GetSheetData").Invoke(save, new object[] { records, 1 });

            Assert.Equal(new[] { "a1", "a2", "a3", "a4" }, sheet0[0]);
            Assert.Equal(new[] { "a5", "a6" }, sheet0[1]);
            Assert.Equal(new[] { "b1", "b2", "b3", "b4" }, sheet1[0]);
            Assert.Equal(2, sheet1.Count);
        }
    }
}
