extern alias AnalysisCable;
using System;
using System.IO;
using System.Reflection;
using Algorithm;
using ObdeVio;
using Xunit;
using AnalysisCableModule = AnalysisCable::Algorithm.AnalysisCable;
using CableAlgorithm = AnalysisCable::Algorithm.CableAlgorithm;
using CableAlgParam = AnalysisCable::Algorithm.CableAlgParam;
using CableGroup = AnalysisCable::Algorithm.CableGroup;
using CableSignal = AnalysisCable::Algorithm.CableSignal;

namespace Tests.AnalysisCableTests
{
    public class CableAlgorithmTests
    {
        const int Block = 1024;

        [Fact]
        public void ACableRingingAtItsHarmonicsGivesItsBaseFrequencyAndTension()
        {
            // the setting under which the cable analysis makes its frequency and tension outputs
            new CommonIniFile(ValteRio.HardWareCfgPath).WriteString("SystemParameter", "IsCreateCableSignal", "1");

            AnalysisCableModule analysis = new AnalysisCableModule();
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            CableGroup group = (CableGroup)analysis.CreateGroup(0);
            CableAlgorithm alg = group.CreateCableAlgorithm();
            alg.SetOnLineStatus(true);

            Signal source = new Signal();
            source.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.Reset();
            source.SetValid(0);
            source.SetSampleFreq(1024f, 1);

            // a hanger of a suspension bridge: 20 m long, 50 kg/m
            CableAlgParam param = new CableAlgParam();
            param.m_strCableName = "C1";
            param.m_nCableType = CableAlgParam.CABLE_TYPE_POISE_BRIDGE_DROP;
            param.m_fltCableLength = 20f;
            param.m_fltCableDensity = 50f;
            alg.LinkSourceSignal(source, param);

            // the cable rings at 10 Hz and its harmonics, 1 Hz per spectral line
            const float f0 = 10f;
            float fs = source.GetSampleFreq();
            float[] wave = new float[Block];
            for (int i = 0; i < Block; i++)
                for (int k = 1; k <= 12; k++)
                    wave[i] += (float)Math.Sin(2 * Math.PI * k * f0 * i / fs);
            source.SaveSerialDataToBuffer(0, 0, Block, wave, 0, null, 0, true);
            alg.UpdateDataSource(source, new DataChangedEventArgs(source));

            CableSignal freq = (CableSignal)alg.DesSignals.Find(s => s is CableSignal && ((CableSignal)s).GetCableAttri().m_nDataType == 0);
            CableSignal force = (CableSignal)alg.DesSignals.Find(s => s is CableSignal && ((CableSignal)s).GetCableAttri().m_nDataType == 1);
            float fn = freq.GetLastStatBufferValue();
            Assert.InRange(fn, f0 - 0.1f, f0 + 0.1f);
            // a taut string: T = 4 m L^2 f^2
            float tension = 4 * 50f * 20f * 20f * fn * fn;
            Assert.InRange(force.GetLastStatBufferValue(), tension * 0.999f, tension * 1.001f);
        }

        [Fact]
        public void StoringOnlyTheFrequencyStillWritesTheStatisticsFileHeader()
        {
            new CommonIniFile(ValteRio.HardWareCfgPath).WriteString("SystemParameter", "IsCreateCableSignal", "1");

            AnalysisCableModule analysis = new AnalysisCableModule();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            analysis.SetDir(dir);
            CableGroup group = (CableGroup)analysis.CreateGroup(0);
            CableAlgorithm alg = group.CreateCableAlgorithm();
            alg.SetOnLineStatus(false);

            Signal source = new Signal();
            source.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            source.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            source.Reset();
            source.SetValid(0);
            source.SetSampleFreq(1024f, 1);
            CableAlgParam param = new CableAlgParam();
            param.m_strCableName = "C1";
            alg.LinkSourceSignal(source, param);

            // the frequency is stored, the tension is not
            alg.DesSignals.Find(s => s is CableSignal && ((CableSignal)s).GetCableAttri().m_nDataType == 0).SetStoreData(true);
            alg.DesSignals.Find(s => s is CableSignal && ((CableSignal)s).GetCableAttri().m_nDataType == 1).SetStoreData(false);
            alg.ChangeSaveFileStatus(null, true);

            SourceDataOperator stat = (SourceDataOperator)typeof(CableAlgorithm)
                .GetField("m_StatOperator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(alg);
            byte[] head = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo))];
            Assert.Equal(head.Length, stat.ReadHeadData(head, 0, head.Length));
            FileHeadInfo info = (FileHeadInfo)ObjectBytesMutualConvert.BytesToObject(head, 0, head.Length, typeof(FileHeadInfo));
            Assert.True(info.GetSignalHeaderSize() > 0);
        }
    }
}
