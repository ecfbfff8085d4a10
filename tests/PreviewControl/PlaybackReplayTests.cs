using System;
using Algorithm;
using Channel;
using PreviewControl;
using Project;
using Tests.AnalysisManageTests;
using Tests.ProjectTests;
using Xunit;

namespace Tests.PreviewControlTests
{
    [Collection("FuntionLib.Funtion")]
    public class PlaybackReplayTests
    {
        // A stored run's signal shown whole in the preview (DHDataPreview.SetSignal), so the cursor sits
        // at the window end: starting playback replays the window from its start.
        [Fact]
        public void PlaybackStartedAtTheWindowEndReplaysFromTheStart()
        {
            using (StoredRuns runs = new StoredRuns())
            {
                const int n = 500;
                ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 1);
                byte[] block = new byte[n * sizeof(float)];
                for (int k = 0; k < n; k++)
                    BitConverter.GetBytes(0.5f * k).CopyTo(block, k * sizeof(float));
                Run run = runs.Open(runs.Store(hard, n, block));
                Signal signal = ((TimeAlgorithm)StoredRuns.TimeGroupOf(run).Algorithms[0]).GetDesTimeSignal();

                _PreviewControl control = new _PreviewControl();
                DataPreview preview = control.GetDataPreview();
                preview.SetSignal(signal, true);
                PreviewInfo area = preview.GetTimeArea();
                Assert.True(area.EndTime - preview.GetYellowLinePos() < 0.05);

                // AnalysisViewControl.StartPlayBack: the speed (1 by default), then the start
                control.SetSpeed(1f);
                Assert.True(control.StartPlayBack());
                Assert.Equal(area.StartTime, preview.GetYellowLinePos());
                control.StopPlayBack();
            }
        }
    }
}
