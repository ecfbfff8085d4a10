extern alias StaticStatusChat;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Algorithm;
using ObdeVio;
using Xunit;
using BaseChannel = StaticStatusChat::ViewControl.BaseChannel;
using CommonDefine = StaticStatusChat::ViewControl.CommonDefine;
using StaticStatusParam = StaticStatusChat::ViewControl.StaticStatusParam;
using ShowPos = StaticStatusChat::ViewControl.ShowPos;
using WpfMTSStatus = StaticStatusChat::ViewControl.WpfMTSStatus;
using DisplayDataType = StaticStatusChat::ViewControl.DisplayDataType;

namespace Tests.StaticStatusChatTests
{
    /// <summary>
    /// The static status chart's table: one row per channel, one column per MTS sample (its time
    /// and sample status), each cell the channel's value rounded to the digits set for its measure
    /// type (the table and chart views are WPF, which Mono cannot load; these are the rows and
    /// parameters under them).
    /// </summary>
    public class StaticStatusTableTests
    {
        static StaticStatusTableTests()
        {
            // the digits per measure type, read once as the chart's settings are first used
            string ini = Path.Combine(Utility.CfgDir, "MTSParamInfo.ini");
            File.WriteAllText(ini, "[MeasureType2]\r\nDigitalCount=1\r\n[MeasureType190]\r\nDigitalCount=4\r\n");
            RuntimeHelpers.RunClassConstructor(typeof(CommonDefine).TypeHandle);
            File.Delete(ini);
        }

        static Signal Channel(string name, int measureType)
        {
            Signal signal = new Signal();
            signal.ChangeSignalName(name);
            signal.SetMeasureType(measureType, 0);
            return signal;
        }

        static CMTSSampleStatus Sample(DateTime time, string status)
        {
            return new CMTSSampleStatus { m_Time = time.ToBinary(), m_Status = status };
        }

        [Fact]
        public void EachSampleShowsTheChannelsValueWithTheDigitsOfItsMeasureType()
        {
            DateTime t = new DateTime(2026, 5, 4, 13, 20, 5);
            BaseChannel strain = new BaseChannel(Channel("S1", 2), false, false);
            BaseChannel mileage = new BaseChannel(Channel("M1", 190), false, false);
            BaseChannel other = new BaseChannel(Channel("V1", 3), false, false);
            foreach (BaseChannel chn in new[] { strain, mileage, other })
            {
                chn.SetMaxBuffCount(20);
                chn.AddSignalValue(Sample(t, "load 2 kN"), 12.3456f, 7);
            }

            Assert.Equal("S1", strain.DisplayName);
            Assert.True(strain.m_bIsStrain);
            Assert.Equal("12.3", strain.SignalValues.Single().Value);
            Assert.Equal("12.3456", mileage.SignalValues.Single().Value);
            Assert.Equal("12.346", other.SignalValues.Single().Value);
            Assert.Equal("2026-05-04 13:20:05", strain.SignalValues[0].ValueTime);
            Assert.Equal("load 2 kN", strain.SignalValues[0].SampleStatus);
            Assert.Equal(7, strain.SignalValues[0].Index);

            // the strain table shows the strain and the stress of each sample in two rows
            strain.AddStrainSignalValue(Sample(t.AddSeconds(1), "load 4 kN"), 250.04f, 52.56f, 8);
            Assert.Equal("250", strain.SignalValues[1].Value);
            Assert.Equal("52.6", strain.SignalValues[1].Value2);
        }

        [Fact]
        public void LiveRowsDropTheirOldestValuesWhileAnalysisRowsKeepAll()
        {
            DateTime t = new DateTime(2026, 5, 4);
            BaseChannel live = new BaseChannel(Channel("S1", 2), false, false);
            BaseChannel analysis = new BaseChannel(Channel("S1", 2), false, true);
            foreach (BaseChannel chn in new[] { live, analysis })
            {
                chn.SetMaxBuffCount(2);
                for (int i = 0; i < 6; i++)
                    chn.AddSignalValue(Sample(t.AddSeconds(i), "s" + i), i, i);
            }

            Assert.Equal(Enumerable.Range(0, 6), analysis.SignalValues.Select(v => v.Index));
            Assert.DoesNotContain(live.SignalValues, v => v.Index < 3);
            Assert.Equal(5, live.SignalValues.Last().Index);
            float min, max;
            live.GetXMaxMin(out min, out max);
            Assert.Equal(6f, max);
        }

        [Fact]
        public void AFilteredPageIsReadAsRunsOfStoredPositions()
        {
            StaticStatusParam param = new StaticStatusParam(true);
            param.ResetShowPos(10);
            // the sample status filter hides records 3, 4, 7 and 8: visible 0,1,2,5,6,9
            foreach (int hidden in new[] { 3, 4, 7, 8 })
                param.m_lstShowPos[hidden].IsShow = false;
            Assert.Equal(6, param.GetTotalShowCount());

            var runs = param.GetAnalysisPosAndCount(1, 4);
            Assert.Equal(new[] { "1:2", "5:2" }, runs.Select(r => r.Pos + ":" + r.Count));
            // a page whose last record stands alone
            runs = param.GetAnalysisPosAndCount(3, 3);
            Assert.Equal(new[] { "5:2", "9:1" }, runs.Select(r => r.Pos + ":" + r.Count));
            // a page past the visible records reads only what is left
            runs = param.GetAnalysisPosAndCount(5, 4);
            Assert.Equal(new[] { "9:1" }, runs.Select(r => r.Pos + ":" + r.Count));
        }

        [Fact]
        public void TheLayoutKeepsTheDisplayTypeAndTheMtsColumns()
        {
            StaticStatusParam param = new StaticStatusParam(false);
            Assert.Equal(CommonDefine.OnLineMTSMaxColumnCount, param.m_MaxBuffCount);
            param.m_DisplayDataType = DisplayDataType.YLData;
            param.m_IsShowSourcData = true;
            param.WpfMTSStatusItems.Add(new WpfMTSStatus("7", "Force", "kN") { IsChecked = true });
            param.WpfMTSStatusItems.Add(new WpfMTSStatus("9", "Stroke", "mm"));
            XmlElement node = new XmlDocument().CreateElement(StaticStatusParam.XML_StaticStatusParam);
            param.SaveLayOut(node);

            StaticStatusParam read = new StaticStatusParam(true);
            read.WpfMTSStatusItems.Add(new WpfMTSStatus("1", "Old", "V"));
            read.LoadLayOut(node);
            Assert.Equal(DisplayDataType.YLData, read.m_DisplayDataType);
            Assert.True(read.m_IsShowSourcData);
            Assert.False(read.m_IsShowLine);
            Assert.Equal(new[] { "7:Force:kN:True", "9:Stroke:mm:False" },
                read.WpfMTSStatusItems.Select(m => m.SIGID + ":" + m.Name + ":" + m.Unit + ":" + m.IsChecked));
        }
    }
}
