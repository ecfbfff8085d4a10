extern alias XYPackageChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Channel;
using Display;
using Tests.AnalysisTimeTests;
using ViewControl;
using XYPackageChat::ViewControl;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;

namespace Tests.XYPackageChatTests
{
    public class XYPackageTests
    {
        /// <summary>The data preview of analysis mode (a WPF control): its time area.</summary>
        internal class Preview : IDataPreview
        {
            public PreviewInfo Area = new PreviewInfo();
            public void SetTimeArea(PreviewInfo info) { Area = info; }
            public void SetYellowLinePos(double pos) { }
            public double GetYellowLinePos() { return 0; }
            public PreviewInfo GetTimeArea() { return Area; }
            public void GetAllTimeArea(out int instantIndex, out double useBeginTime, out double userEndTime)
            {
                instantIndex = Area.InstantIndex; useBeginTime = Area.StartTime; userEndTime = Area.EndTime;
            }
        }

        // the points of the chart's active line: about y = 2x, (1,3) above the trend and (2,3) below it
        private static readonly float[] X = { 0, 1, 2, 3, 4 };
        private static readonly float[] Y = { 0, 3, 3, 6, 8 };

        // Two channels of a stored run at 10 Hz (the points below, stored as AnalysisTime.SaveAnalogRebackData stores
        // them) picked on the chart in analysis mode over the preview's first 0.5 s, then the fit and envelopes as
        // its paint computes them. The control derives from 206's BaseControl (a WPF object in its constructor): it is
        // taken without running its constructor and given what the host hands it, as the XY recorder's tests do.
        [Fact]
        public void CurveOfAStoredRun_HasItsPoints_AndGivesTheFitAndEnvelopes()
        {
            StoredRun run = new StoredRun(10, (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, null);
            run.Channel.m_fltADtoMVCoef = 1;
            HardChannel second = new HardChannel { m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = 1, m_nMacChnID = 1,
                m_bChanUsedFlag = true, m_bOnLineFlag = true, m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, m_fltADtoMVCoef = 1 };
            run.Hard.AddChannel(second);
            TimeGroup group = run.Add(new TimeGroup());
            group.InitHardGroup(run.Hard);
            Signals signals = new Signals();
            foreach (HardChannel channel in run.Hard.GetAllChannel())
                signals.All.Add(group.CreateTimeAlgorithm(channel.m_nMachineID, channel.m_nChannelID, channel.m_TeamID)
                    .LinkSourceSignal(run.Hard, channel, "run"));
            group.PrepareSample(new Sample_Info { m_IsSampling = true });
            float[] frames = new float[2 * X.Length];
            for (int i = 0; i < X.Length; i++) { frames[2 * i] = X[i]; frames[2 * i + 1] = Y[i]; }
            byte[] block = new byte[frames.Length * sizeof(float)];
            Buffer.BlockCopy(frames, 0, block, 0, block.Length);
            group.SaveAnalogData(0, 0, 0, X.Length, block, 0);
            run.Collect.SetTotalDataCount(10, X.Length);
            group.StopSample();

            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                XYChat chat = (XYChat)new DisplayFacade().CreateXYChat(panel.Handle, new Rectangle(0, 0, 300, 200));
                chat.m_Parent = panel;
                Type type = typeof(PackageDataMgr).Assembly.GetType("ViewControl.XYPackageControl");
                BaseControl ctl = (BaseControl)FormatterServices.GetUninitializedObject(type);
                Set(ctl, "m_Chat", chat);
                Set(ctl, "m_SignalQuery", signals);
                Set(ctl, "m_DataPreView", new Preview { Area = new PreviewInfo { StartTime = 0, EndTime = 0.5 } });
                Set(ctl, "m_IsAnalysis", true);
                PackageDataMgr mgr = new PackageDataMgr();
                Set(ctl, "m_PackageDataMgr", mgr);
                type.GetMethod("SetSignalInfos").Invoke(ctl, new object[] { chat.GetListSignalInfo(), chat.GetListSignalInfoBlock() });
                ctl.GetSelectSignal();
                Pick(ctl, signals, signals.All.Select(s => s.GetSerialNumber()).ToArray());

                BaseLineController line = Assert.Single(chat.GetAllLineController());
                Assert.Equal(X, line.GetLineCoordData().m_aXLineCoordData);
                Assert.Equal(Y, line.GetLineCoordData().m_aYLineCoordData);
                type.GetMethod("CalUpDownAndImperLines", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ctl, new object[] { line });
                Assert.Equal(1.9f, mgr.m_Impersonate.m_K, 3);
                Assert.Equal(3f, mgr.m_UpPackage.m_K, 3);
                Assert.Equal(1.5f, mgr.m_DownPackage.m_K, 3);
            }
            group.CloseAllFile();
        }

        [Fact]
        public void FitAndEnvelopesOfThePoints_AreCutAtTheAxisBox()
        {
            // as XYPackageControl.CalUpDownAndImperLines does for the active line, axis box x 0..4, y 0..8
            PackageDataMgr mgr = new PackageDataMgr();
            mgr.CheckMemory(X.Length);
            Assert.True(PackageHelper.CalcSlopeLine2(X, Y, ref mgr.m_Impersonate.m_YRealData,
                ref mgr.m_UpPackage.m_YRealData, ref mgr.m_DownPackage.m_YRealData));
            foreach (PackageData line in new[] { mgr.m_Impersonate, mgr.m_UpPackage, mgr.m_DownPackage })
            {
                line.m_XRealData = X;
                line.CalKBAndXYDrawData(0, 4, 0, 8);
            }

            // least squares: y = 1.9x + 0.2, inside the box from end to end
            Assert.Equal(1.9f, mgr.m_Impersonate.m_K, 3);
            Assert.Equal(0.2f, mgr.m_Impersonate.m_B, 3);
            Assert.Equal(4f, mgr.m_Impersonate.m_XDrawData[1], 3);
            Assert.Equal(7.8f, mgr.m_Impersonate.m_YDrawData[1], 3);

            // upper envelope: from the first point through the one farthest above the fit, y = 3x;
            // it leaves the box through the top edge at x = 8/3
            PackageData up = mgr.m_UpPackage;
            Assert.Equal(3f, up.m_K, 3);
            Assert.Equal(0f, up.m_XDrawData[0], 3);
            Assert.Equal(0f, up.m_YDrawData[0], 3);
            Assert.Equal(8f / 3f, up.m_XDrawData[1], 3);
            Assert.Equal(8f, up.m_YDrawData[1], 3);

            // lower envelope: through the point farthest below the fit, y = 1.5x, ends at (4, 6)
            PackageData down = mgr.m_DownPackage;
            Assert.Equal(1.5f, down.m_K, 3);
            Assert.Equal(4f, down.m_XDrawData[1], 3);
            Assert.Equal(6f, down.m_YDrawData[1], 3);
        }

        [Fact]
        public void HandLine_RunsBetweenTheXEdges_AndIsCutAtTheTop()
        {
            PackageDataMgr mgr = new PackageDataMgr();
            mgr.SetHandPackage(new List<float> { 2f }, new List<float> { 1f }, new List<int> { Color.Red.ToArgb() });

            mgr.CalXYDrawData(0, 10, 0, 10);

            // y = 2x + 1: (0, 1) on the left edge; at x = 10 it is 21, above the box, so it ends at (4.5, 10)
            HandPackageData line = mgr.m_lstHandPackageData[0];
            Assert.Equal(0f, line.m_XDrawData[0], 3);
            Assert.Equal(1f, line.m_YDrawData[0], 3);
            Assert.Equal(4.5f, line.m_XDrawData[1], 3);
            Assert.Equal(10f, line.m_YDrawData[1], 3);
            Assert.Equal(Color.Red.ToArgb(), line.m_Pen.Color.ToArgb());
        }

        [Fact]
        public void Slope_IsRoundedToThreePlaces_AndOffsetFollowsTheRoundedSlope()
        {
            PackageData line = new PackageData();
            line.m_XRealData = new float[] { 1, 4 };
            line.m_YRealData = new float[] { 2, 4 };

            line.CalKBAndXYDrawData(0, 10, 0, 10);

            Assert.Equal(0.667f, line.m_K, 4);
            Assert.Equal(2f - 0.667f, line.m_B, 4);
        }

        [Fact]
        public void VerticalLine_KeepsThePreviousSlopeAndEnds()
        {
            PackageData line = new PackageData();
            line.m_XRealData = new float[] { 0, 2 };
            line.m_YRealData = new float[] { 0, 2 };
            line.CalKBAndXYDrawData(0, 10, 0, 10);

            // first and last point share X: no slope, nothing changes
            line.m_XRealData = new float[] { 3, 3 };
            line.m_YRealData = new float[] { 1, 5 };
            line.CalKBAndXYDrawData(0, 10, 0, 10);

            Assert.Equal(1f, line.m_K, 3);
            Assert.Equal(0f, line.m_B, 3);
            Assert.Equal(2f, line.m_XDrawData[1], 3);
            Assert.Equal(2f, line.m_YDrawData[1], 3);
        }

        [Fact]
        public void Envelope_IsFlat_WhenTheFarthestPointIsTheFirst()
        {
            // fit y = 1.8 - 0.2x; (0,3) lies farthest above it, (1,0) farthest below
            float[] x = { 0, 1, 2, 3 };
            float[] y = { 3, 0, 1, 2 };
            float[] fit = new float[4], up = new float[4], down = new float[4];

            Assert.True(PackageHelper.CalcSlopeLine2(x, y, ref fit, ref up, ref down));

            Assert.All(up, v => Assert.Equal(3f, v, 3));
            // the lower one still runs from the first point through (1,0): y = 3 - 3x
            Assert.Equal(new[] { 3f, 0f, -3f, -6f }, down);
        }

        [Fact]
        public void SlopeLines_RefuseMissingOrUnpairedPoints_AndWriteNothing()
        {
            float[] fit = { 7, 7 }, up = { 7, 7 }, down = { 7, 7 };

            Assert.False(PackageHelper.CalcSlopeLine2(new float[] { 0, 1 }, new float[] { 0 }, ref fit, ref up, ref down));
            Assert.False(PackageHelper.CalcSlopeLine2(null, new float[] { 0, 1 }, ref fit, ref up, ref down));

            Assert.Equal(new float[] { 7, 7 }, fit);
            Assert.Equal(new float[] { 7, 7 }, up);
            Assert.Equal(new float[] { 7, 7 }, down);
        }

        [Fact]
        public void Layout_KeepsLinesColoursVisibilityAndHandLines()
        {
            PackageDataMgr saved = new PackageDataMgr();
            saved.m_UpPackage.SetKBValue(3f, -1f);
            saved.m_UpPackage.m_IsDisplay = false;
            saved.m_DownPackage.SetPenColor(Color.Yellow);
            saved.SetHandPackage(new List<float> { 2f, -0.5f }, new List<float> { 1f, 4f },
                new List<int> { Color.Red.ToArgb(), Color.Cyan.ToArgb() });
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(PackageDataMgr.XML_PACKAGEDATAMGR);
            saved.SaveLayOut(element);

            PackageDataMgr loaded = new PackageDataMgr();
            loaded.LoadLayOut(element);

            Assert.Equal(3f, loaded.m_UpPackage.m_K);
            Assert.Equal(-1f, loaded.m_UpPackage.m_B);
            Assert.False(loaded.m_UpPackage.m_IsDisplay);
            Assert.True(loaded.m_DownPackage.m_IsDisplay);
            Assert.Equal(Color.Yellow.ToArgb(), loaded.m_DownPackage.m_Pen.Color.ToArgb());
            Assert.Equal(2, loaded.m_lstHandPackageData.Count);
            Assert.Equal(-0.5f, loaded.m_lstHandPackageData[1].m_K);
            Assert.Equal(4f, loaded.m_lstHandPackageData[1].m_B);
            Assert.Equal(Color.Cyan.ToArgb(), loaded.m_lstHandPackageData[1].m_Pen.Color.ToArgb());
        }
    }
}
