extern alias AnalysisMath;
using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using HeatFlowAnalysis;
using MSOffice;
using ObdeVio;
using Xunit;
using HeatFlowGroup = AnalysisMath::Algorithm.HeatFlowGroup;
using StoredSignal = Tests.StaticChatTests.StaticRecordTests.StoredSignal;

namespace Tests.HeatFlowAnalysisTests
{
    /// <summary>
    /// The heat flux of thin-film channels as 097's calculation window (DataCal, WPF) joins it: its
    /// CreateChannelCursorInfo and CheckHeatSignal (the run's AnalysisMath heat-flow group; AnalysisMath
    /// cannot load whole here), CursorInfoManage.CalHeatFlow's preparation and CalHeatTask (its
    /// progress window is WPF), then CalData.
    /// </summary>
    public class HeatFlowCalDataTests
    {
        const float Fs = 1048576f;
        static readonly Type Cal = typeof(ChannelCursorInfo).Assembly.GetType("Algorithm.HeatFlowAlgorithm");

        // a recorded channel built in memory (the test does not read a run's stored time channel back): v0 volts,
        // then a ramp of rate V/s from sample 'from'; row: its sensor row, or none
        static ChannelCursorInfo Channel(HeatFlowGroup group, string name, float v0, float rate, int from, MeasureTempChanInfo row)
        {
            StoredSignal signal = new StoredSignal { Data = new float[1024] };
            for (int i = 0; i < signal.Data.Length; i++)
                signal.Data[i] = i < from ? v0 : v0 + rate * (i - from) / Fs;
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.ChangeSignalName(name);
            signal.SetSampleFreq(Fs);
            ChannelCursorInfo info = new ChannelCursorInfo { m_Signal = signal, TimeSignal = signal, m_bBoMo = true };
            info.m_HeatAlg = group.CreateDHAlgorithm(16);
            info.m_HeatSignal = info.m_HeatAlg.LinkSignal(signal)[0];
            if (row != null)
            {
                Cal.GetMethod("FillCalResult").Invoke(null, new object[] { row, signal, info });
                info.m_CalResult.m_IsValid = true;
                info.m_HeatAlg.SetParamValue("PCKValue", info.m_CalResult.SensorPCK);
                info.m_HeatAlg.SetParamValue("Alpha", info.m_CalResult.Coief);
                info.m_HeatAlg.SetParamValue("Vlt", info.GetUo());
            }
            info.m_CalResult.IsHeatResult = info.IsCalHeat();
            // cursors: the calculation range 0-896, then the two windows set on the heat chart
            info.SetFirstCursorData(new CursorData { Left = 0, Right = 896 });
            CursorData second = info.GetCursorData();
            second.CopySecondFourCursorData(new CursorData { nSecondLeft1 = 128, nSecondRight1 = 256, nSecondLeft2 = 768, nSecondRight2 = 896 });
            info.SetSecondCursorData(second);
            return info;
        }

        [Fact]
        public void ThinFilmRamps_GiveTheirHeatFluxTraceAndResult_AChannelWithoutSensorRowIsRefused()
        {
            // the run's heat-flow group as Analysis.InitGroup sets it up, with MainControl's query and the run's collect
            HeatFlowGroup group = new HeatFlowGroup { m_AlgorithmQuery = new DHQuery(), m_Query = new MainController.AnalysisQuery() };
            group.SetCollect(new SampleDataCollect(), null);
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            group.InitialGroup();
            // U0 = InitPressure * (InitResis - LeadResis) / InitResis / 1000: 1 V and 1.96 V
            List<ChannelCursorInfo> infos = new List<ChannelCursorInfo>
            {
                Channel(group, "HF1", 1, 64, 256, new MeasureTempChanInfo { SensorPCK = 1800, Coief = 0.0025f, InitPressure = 1000, InitResis = 100 }),
                Channel(group, "HF2", 2, 128, 512, new MeasureTempChanInfo { SensorPCK = 1500, Coief = 0.002f, InitPressure = 2000, InitResis = 100, LeadResis = 2 }),
                Channel(group, "HF3", 1, 64, 256, null)
            };
            foreach (ChannelCursorInfo info in infos)
            {
                float freq;
                info.m_HeatAlg.PrepareSample(new Sample_Info { m_IsKeepSample = false, m_IsSaveData = true, m_NumberOfBytesToMap = 0x100000 });
                if (info.GetResampleFreq(out freq))
                    info.m_HeatAlg.SetParamValue("ReSample", freq);
                CursorData data = info.GetCursorData();
                info.m_HeatAlg.CalRange(data.InstantIndex, (data.ScreenStartPos + data.Left) / Fs, (data.ScreenStartPos + data.Right) / Fs, 0.0);
            }
            // the blocks handed on meanwhile to the data-changed listeners (heat chart, algorithms linked to the heat signal)
            float[] y = null, x = null, block = null;
            infos[0].m_HeatSignal.ReadSerialDataFromBuffer(0, 0, 897, ref block, ref x, false);
            infos.ForEach(info => info.m_HeatAlg.StopSample());

            // a ramp r from t0 gives 2*PCK/(sqrt(pi)*alpha*U0) * r * sqrt(t - t0), times 1e-7
            Assert.Equal(897, infos[0].m_HeatSignal.ReadSerialDataFromFile(0, 0, 897, ref y, ref x, false));
            Assert.Equal(0f, y[256]);
            Assert.Equal(2 * 1800 / Math.Sqrt(Math.PI) / 0.0025 * 64 * Math.Sqrt(640 / Fs) * 1e-7, y[896], 5);
            Assert.Equal(y, block);

            // HF3 has no sensor row: refused by name, with text 18130 (no valid calibration)
            string refused = (string)Cal.GetMethod("CalData").Invoke(null, new object[] { infos, 3, 6, true });
            Assert.Equal("HF3" + MultiLanguage.GetText(18130), refused);
            Assert.Equal(0.121801, infos[0].m_CalResult.GetLastResult(), 6);
            Assert.Equal(0.096384, infos[1].m_CalResult.GetLastResult(), 6);
        }

        [Fact]
        public void ThinFilmRamp_ResampledByEight_GivesItsHeatFluxUpToTheLastSample()
        {
            HeatFlowGroup group = new HeatFlowGroup { m_AlgorithmQuery = new DHQuery(), m_Query = new MainController.AnalysisQuery() };
            group.SetCollect(new SampleDataCollect(), null);
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            group.InitialGroup();
            ChannelCursorInfo info = Channel(group, "HF1", 1, 64, 256, new MeasureTempChanInfo { SensorPCK = 1800, Coief = 0.0025f, InitPressure = 1000, InitResis = 100 });
            // the resample rate set on the calculation window: 897 samples decimated by 8
            info.SetResampleFreq(Fs / 8);
            float freq;
            info.m_HeatAlg.PrepareSample(new Sample_Info { m_IsKeepSample = false, m_IsSaveData = true, m_NumberOfBytesToMap = 0x100000 });
            if (info.GetResampleFreq(out freq))
                info.m_HeatAlg.SetParamValue("ReSample", freq);
            CursorData data = info.GetCursorData();
            info.m_HeatAlg.CalRange(data.InstantIndex, (data.ScreenStartPos + data.Left) / Fs, (data.ScreenStartPos + data.Right) / Fs, 0.0);
            info.m_HeatAlg.StopSample();
            float[] y = null, x = null;
            Assert.Equal(897, info.m_HeatSignal.ReadSerialDataFromFile(0, 0, 897, ref y, ref x, false));

            // the last grid point (sample 896) and the samples before it are heat flux, not the raw volts
            double flux = 2 * 1800 / Math.Sqrt(Math.PI) / 0.0025 * 64 * Math.Sqrt(640 / Fs) * 1e-7;
            Assert.Equal(flux, y[896], 5);
            Assert.Equal(2 * 1800 / Math.Sqrt(Math.PI) / 0.0025 * 64 * Math.Sqrt(632 / Fs) * 1e-7, y[888], 5);
            Assert.True(y[892] > y[888] && y[892] < y[896]);
        }
    }
}
