extern alias MediaChat;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Algorithm;
using AxDHHardWareLib;
using Channel;
using DHHardWare;
using Display;
using Project;
using Tests.AnalysisManageTests;
using Tests.ProjectTests;
using WelviRex;
using Xunit;

namespace Tests.MediaChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class VideoRunTests
    {
        // A video channel: its group, algorithm and signal in the online time analysis as
        // AnalysisTime.CreateVideoChnSignal makes them, the frame size and rate the video page sends, the device's
        // blocks handed to the online group as Sensor.SaveMachineData hands a type 1 block on
        // (AnalysisTime.SaveStaticData) while a run is recorded; then the run's video played back in the media chart
        [Fact]
        public void TheRunKeepsTheRecordingAndItsChartShowsTheFrameAtTheCursor()
        {
            using (StoredRuns runs = new StoredRuns())
            {
                ChannelGroup hard = OnlineChannels.AnalogGroup(1000, 1);
                HardChannel channel = hard.GetAllChannel()[0];
                channel.m_nChannelStyle = (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE;
                channel.m_MeasureInfo = new VideoChnParam();
                VideoGroup group = null;

                RenbeToDevice device = new RenbeToDevice();
                int result;
                device.ModifyNotAssicateChnParam(1, "127.0.0.1", (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE, 1, 0, 92, "64*48", out result);
                device.ModifyNotAssicateChnParam(1, "127.0.0.1", (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE, 1, 0, 93, "10", out result);
                device.SampleDataChange64 += (s, e) =>
                {
                    byte[] data = new byte[e.nBufferCount];
                    System.Runtime.InteropServices.Marshal.Copy((IntPtr)e.varSampleData, data, 0, e.nBufferCount);
                    Assert.Equal(1, e.nMessageType);
                    group.SaveVideoData(e.nChannelID, e.nBlockIndex, e.nTotalDataCount, data, e.nBufferCount);
                };
                Run run = runs.Record(hard, time =>
                {
                    group = (VideoGroup)time.CreateGroup(7);
                    group.InitHardGroup(hard);
                    group.CreateVideoAlgorithm(channel.m_nMachineID, channel.m_nChannelID).LinkSourceSignal(hard, channel, "cam");
                }, () =>
                {
                    device.StartSample("run", 0, 0, out result);
                    Thread.Sleep(1300);
                    device.StopSample(out result);
                });
                run.m_SampleDataCollect.SetTotalDataCount(1000, 1300);

                // the run's video signal names the recording, which is in the run's folder
                VideoSignal signal = (VideoSignal)run.GetAnalysisManage().FindAnalysis(StoredRuns.TimeType).Groups[0].Algorithms[0].DesSignals[0];
                string path = Path.GetFullPath(signal.GetFilePath().Replace('\\', '/'));
                Assert.Equal(Path.Combine(runs.Dir, "R1", "AnalysisTime"), Path.GetDirectoryName(path));
                Assert.True(File.Exists(path));

                // the chart (ChatPlugin creates it on its control's handle) given the run's video signal
                Type t = typeof(MediaChat::ViewControl.ChatPlugin).Assembly.GetType("ViewControl.MediaChatView");
                Chat view = (Chat)Activator.CreateInstance(t, new object[] { IntPtr.Zero });
                using (Panel panel = new Panel { Size = new Size(320, 240) })
                using (Bitmap shown = new Bitmap(320, 240))
                using (Graphics g = Graphics.FromImage(shown))
                {
                    view.m_Parent = panel;
                    view.ReceiveOperateID(new Command((int)ViewControl.XMsgCmd.CMD_SELECT_DEL_ONE) { m_wParam = signal, m_lParam = "run" });
                    IList videos = (IList)t.GetField("videoes", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);
                    Assert.Equal(1, videos.Count);
                    Func<double, int> frameAt = time =>
                    {
                        view.ReceiveOperateID(new Command(OPERATE_ID.OPERATE_SET_YELLOWPOS) { m_wParam = new AnchorPointEventArgs { m_pos = time } });
                        Thread.Sleep(50);
                        view.DrawAllLine(g);
                        return shown.GetPixel(160, 120).R;
                    };
                    long frames;
                    using (DHMedia.AviReader recording = new DHMedia.AviReader())
                    {
                        recording.Open(signal.GetFilePath());
                        frames = recording.Length;
                    }
                    Assert.InRange(frames, 12, 20);
                    // 0.55 s is frame 5 at 10 frames a second; the end of the recording is its last frame
                    Assert.Equal(5, frameAt(0.55));
                    Assert.Equal(frames - 1, frameAt(frames / 10.0));
                }
            }
        }

        // The setup page keeps a codec only if the machine has it: uncompressed frames are written here, Xvid is not.
        [Fact]
        public void ACodecTheMachineLacksIsRefused()
        {
            Assert.True(Video.CheckCompressDriver("DIB "));
            Assert.False(Video.CheckCompressDriver("Xvid"));
        }
    }
}
