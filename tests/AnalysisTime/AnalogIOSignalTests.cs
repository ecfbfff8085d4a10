using System;
using System.Collections.Generic;
using Algorithm;
using Channel;
using Xunit;

namespace Tests.AnalysisTimeTests
{
    public class AnalogIOSignalTests
    {
        // An analog channel read as two IO bits in a run: its time signal, and the IO group and algorithm
        // over it, as AnalysisTime.CreateIOChnSignal makes them; a block handed on as
        // Sensor.PickShowAndProcessData hands a group's block, and the second bit read back from the
        // run's IO file as the export reads a stored time signal.
        [Fact]
        public void EachBitIsReadBackFromTheIOFile()
        {
            StoredRun run = new StoredRun(100, (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, new IOChnParam { m_nIOCount = 2 });
            TimeGroup timeGroup;
            TimeSignal source = run.AddTimeSignal(out timeGroup);
            IOGroup ioGroup = run.Add(new IOGroup());
            AnalogIOAlgorithm io = ioGroup.CreateIOAlgorithm(run.Channel.m_nMachineID, run.Channel.m_nChannelID);
            io.LinkSourceSignal(source, run.Hard, run.Channel, new List<string> { "io1", "io2" });
            timeGroup.PrepareSample(new Sample_Info { m_IsSampling = true });
            ioGroup.PrepareSample(new Sample_Info { m_IsSampling = true });

            float[] words = { 0, 1, 2, 3, 2, 0 };
            byte[] block = new byte[words.Length * sizeof(float)];
            Buffer.BlockCopy(words, 0, block, 0, block.Length);
            timeGroup.PickOwnData(0, 0, 0, words.Length, block);
            timeGroup.CalProcessData();
            timeGroup.FireAllAlgDataChangeEvent();
            // the run's count of stored samples, then the stop
            run.Collect.SetTotalDataCount(100, words.Length);
            timeGroup.StopSample();
            ioGroup.StopSample();

            List<DATAPOS> pos;
            double[] y = null, x = null;
            Assert.Equal(6, io.DesSignals[1].ReadSerialDataFromFileEx(0, 0, 6, out pos, ref y, ref x, true));
            Assert.Equal(new double[] { 0, 0, 1, 1, 1, 0 }, y);
            Assert.Equal(0.03, x[3], 5);
            timeGroup.CloseAllFile();
            ioGroup.CloseAllFile();
        }
    }
}
