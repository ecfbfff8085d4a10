using System;
using System.Windows.Forms;
using Algorithm;
using Channel;
using Project;
using Tests.AnalysisManageTests;
using Xunit;

namespace Tests.ProjectTests
{
    [Collection("FuntionLib.Funtion")]
    public class RunStoreTests
    {
        // Two channels at 1000 Hz (a ramp of 0.5 mV a sample, a 3 mV 50 Hz sine) stored over a run in
        // four blocks of 500, read back from the run opened afresh.
        [Fact]
        public void TwoChannelsStoredOverARunReadBackFromTheReopenedRun()
        {
            // a message box shown for a failure is closed at once, so that the test fails, not waits
            EventHandler answer = (s, e) => { if (Application.OpenForms.Count > 0) Application.OpenForms[0].Close(); };
            Application.Idle += answer;
            try
            {
                using (StoredRuns runs = new StoredRuns())
                {
                    const int n = 500;
                    float[][] values = { new float[4 * n], new float[4 * n] };
                    for (int k = 0; k < 4 * n; k++)
                    {
                        values[0][k] = 0.5f * k;
                        values[1][k] = (float)(3 * Math.Sin(2 * Math.PI * 50 * k / 1000.0));
                    }

                    ChannelGroup hard = new ChannelGroup { IP = "127.0.0.1", GroupID = 1 };
                    hard.GetSampleParam().SetSampleFreq(1000);
                    hard.ChangeLink(true);
                    for (int i = 0; i < 2; i++)
                        hard.AddChannel(new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = i, m_nMacChnID = i,
                            m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_bChanUsedFlag = true, m_bOnLineFlag = true, m_fltADtoMVCoef = 1 });

                    // blocks of interleaved frames
                    byte[][] blocks = new byte[4][];
                    for (int b = 0; b < 4; b++)
                    {
                        blocks[b] = new byte[2 * n * sizeof(float)];
                        for (int i = 0; i < 2 * n; i++)
                            BitConverter.GetBytes(values[i % 2][b * n + i / 2]).CopyTo(blocks[b], i * sizeof(float));
                    }
                    string runPath = runs.Store(hard, n, blocks);

                    // opened in a fresh project as DHProject.AddRun does, then again while the first holds
                    // its files, as DHProject.IprojectNewRun opens the stored run named as the newest one
                    Run[] opened = { runs.Open(runPath), runs.Open(runPath) };
                    foreach (Run r in opened)
                    {
                        TimeGroup read = StoredRuns.TimeGroupOf(r);
                        for (int c = 0; c < 2; c++)
                        {
                            float[] y = null, x = null;
                            Assert.Equal(4 * n, ((TimeAlgorithm)read.Algorithms[c]).GetDesTimeSignal().ReadSerialDataFromFile(0, 0, 4 * n, ref y, ref x, true));
                            Assert.Equal(values[c], y);
                            Assert.Equal(0.5f, x[n]);
                        }
                    }
                }
            }
            finally
            {
                Application.Idle -= answer;
            }
        }

        // A stored run in a folder of its own name (R1\R1.dhprj), renamed once the project has let
        // it go (DHProject.ReNameRun): the folder takes the new name and the run opens from there.
        [Fact]
        public void RunInAFolderOfItsNameRenamedOpensFromTheRenamedFolder()
        {
            EventHandler answer = (s, e) => { if (Application.OpenForms.Count > 0) Application.OpenForms[0].Close(); };
            Application.Idle += answer;
            try
            {
                using (StoredRuns runs = new StoredRuns())
                {
                    ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 1);
                    byte[] block = new byte[100 * sizeof(float)];
                    for (int k = 0; k < 100; k++)
                        BitConverter.GetBytes(0.5f * k).CopyTo(block, k * sizeof(float));
                    Run run = runs.Open(runs.Store(hard, 100, block));
                    run.CloseRun();

                    string renamed = run.ReNameRun("R2");
                    Assert.Equal(runs.Dir + "\\R2\\R2.dhprj", renamed);
                    float[] y = null, x = null;
                    TimeGroup read = StoredRuns.TimeGroupOf(runs.Open(renamed));
                    Assert.Equal(100, ((TimeAlgorithm)read.Algorithms[0]).GetDesTimeSignal().ReadSerialDataFromFile(0, 0, 100, ref y, ref x, true));
                    Assert.Equal(49.5f, y[99]);
                }
            }
            finally
            {
                Application.Idle -= answer;
            }
        }
    }
}
