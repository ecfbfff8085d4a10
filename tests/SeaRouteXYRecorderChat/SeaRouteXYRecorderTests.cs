extern alias SeaRouteXYRecorderChat;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using SeaRouteXYRecorderChat::ViewControl;
using Tests.AnalysisManageTests;
using Xunit;
using static Tests.XYRecorderChatTests.XYRecorderTests;

namespace Tests.SeaRouteXYRecorderChatTests
{
    public class SeaRouteXYRecorderTests
    {
        [Fact]
        public void Param_SavedAndLoadedWithLayout()
        {
            SeaRouteXYRecorderParam p = new SeaRouteXYRecorderParam();
            p.m_ReferenceType = REFERENCETYPE.REFERENCE_CYCLE;
            p.m_Length = 5; p.m_BaseAngle = 30; p.m_CentrePointX = 1.5; p.m_CentrePointY = -2;
            p.m_ReferenceLine.LineColor = Color.Blue;
            p.m_ReferenceLine.Points.Add(new DbPOS { x = 1, y = 2 });
            p.m_ReferenceLine.Points.Add(new DbPOS { x = 3, y = 4 });
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("ReferenceMiddleData");
            doc.AppendChild(node);
            p.SaveToXML(node);

            SeaRouteXYRecorderParam q = new SeaRouteXYRecorderParam();
            q.LoadXML(node);
            Assert.Equal(REFERENCETYPE.REFERENCE_CYCLE, q.m_ReferenceType);
            Assert.Equal(new[] { 5, 30, 1.5, -2 }, new[] { q.m_Length, q.m_BaseAngle, q.m_CentrePointX, q.m_CentrePointY });
            Assert.Equal(Color.Blue.ToArgb(), q.m_ReferenceLine.LineColor.ToArgb());
            Assert.Equal(2, q.m_ReferenceLine.Points.Count);
            Assert.Equal(3, q.m_ReferenceLine.Points[1].x);
        }

        [Fact]
        public void Chat_KeepsReferenceInLayout()
        {
            SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat chat = new SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat();
            chat.GetSeaRouteXYRecorderParam().m_BaseAngle = 45;
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Chat");
            doc.AppendChild(node);
            chat.SaveLayOut(node, new ReplaceOnlineSignalInfo());
            Assert.NotNull(node.SelectSingleNode("ReferenceMiddleData"));

            SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat loaded = new SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat();
            loaded.LoadLayOut(node);
            Assert.Equal(45, loaded.GetSeaRouteXYRecorderParam().m_BaseAngle);
        }
    }

    /// <summary>
    /// Utility.ImportsDir is shared state, so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class SeaRouteOnlineTests
    {
        [Fact]
        public void ANewRouteShowsTheLatestPositions_AndTheCursorsOffsetFromTheReferenceLine()
        {
            // three live channels from AnalysisTime, described as the route takes them: longitude 3..7, latitude 1..5
            OnlineChannels channels = new OnlineChannels(100, "lon", "lat", "head");
            string[] details = { "经度", "纬度", "艏向角" };
            for (int i = 0; i < 3; i++)
                channels.Signals[i].SetSignalDetail(details[i]);
            channels.Start();
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                // ChatPlugIn.GetBaseControl: the chart and the control, given the lists and result panel its constructor
                // makes after BaseControl's (which stops under Mono), the chart's query command and the host's lookup
                SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat chat = new SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat();
                new DisplayFacade().InitXYChat(chat, panel.Handle, new Rectangle(0, 0, 300, 200));
                SeaRouteXYRecorderControl ctl = Constructed<SeaRouteXYRecorderControl>();
                chat.m_Parent = ctl;
                chat.m_nMaxLineCount = 32;
                Set(ctl, "m_CalSignal", new List<Signal>());
                Set(ctl, "resultControl", Activator.CreateInstance(typeof(SeaRouteXYRecorderControl).GetField("resultControl", BindingFlags.Instance | BindingFlags.NonPublic).FieldType));
                Set(ctl, "m_QueyCmd", new QueryCommand(0));
                Set(ctl, "m_Chat", chat);
                Set(ctl, "m_SignalQuery", channels.Host);
                // a reference line at 45° from north through the origin
                chat.GetSeaRouteXYRecorderParam().m_BaseAngle = 45;
                chat.GetSeaRouteXYRecorderParam().m_ReferenceLine.Points.Add(new DbPOS { x = 0, y = 0 });
                chat.GetSeaRouteXYRecorderParam().m_ReferenceLine.Points.Add(new DbPOS { x = 10, y = 10 });
                ctl.SetSignalInfosAndParam(chat.GetListSignalInfo(), chat.GetSeaRouteXYRecorderParam());
                PickOnline(ctl, channels.Signals);

                channels.Feed(new float[] { 3, 1, 45, 4, 2, 45, 5, 3, 45, 6, 4, 45, 7, 5, 45 });
                LineCoordData route = Redrawn(chat);
                Assert.Equal(new float[] { 3, 4, 5, 6, 7 }, route.m_aXLineCoordData);
                Assert.Equal(new float[] { 1, 2, 3, 4, 5 }, route.m_aYLineCoordData);

                // a single cursor on the first position: the chart tells the control, which shows the offsets
                Command cursorType = new Command(OPERATE_ID.OPERATE_CURSORTYPE_CHANGE);
                cursorType.m_wParam = CURSOR_TYPE.CURSOR_TYPE_SINGLE;
                chat.ReceiveOperateID(cursorType);
                ((CURSOR)chat.GetAllLineController().Single().GetCursor()).SetCursorPos(0, 0);
                Redrawn(chat);
                Func<string, object> shown = f => typeof(SeaRouteXYRecorderControl).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ctl);
                Assert.Equal("2.00000", shown("m_DeltaX"));
                Assert.Equal("-2.00000", shown("m_DeltaY"));
            }
        }

        [Fact]
        public void ACursorInsideTheReferenceCircle_IsOffsetFromTheEdgesAroundItsCentre()
        {
            OnlineChannels channels = new OnlineChannels(100, "lon", "lat", "head");
            string[] details = { "经度", "纬度", "艏向角" };
            for (int i = 0; i < 3; i++)
                channels.Signals[i].SetSignalDetail(details[i]);
            channels.Start();
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat chat = new SeaRouteXYRecorderChat::ViewControl.SeaRouteXYRecorderChat();
                new DisplayFacade().InitXYChat(chat, panel.Handle, new Rectangle(0, 0, 300, 200));
                SeaRouteXYRecorderControl ctl = Constructed<SeaRouteXYRecorderControl>();
                chat.m_Parent = ctl;
                chat.m_nMaxLineCount = 32;
                Set(ctl, "m_CalSignal", new List<Signal>());
                Set(ctl, "resultControl", Activator.CreateInstance(typeof(SeaRouteXYRecorderControl).GetField("resultControl", BindingFlags.Instance | BindingFlags.NonPublic).FieldType));
                Set(ctl, "m_QueyCmd", new QueryCommand(0));
                Set(ctl, "m_Chat", chat);
                Set(ctl, "m_SignalQuery", channels.Host);
                // a reference circle of radius 2 around (4, 2)
                SeaRouteXYRecorderParam p = chat.GetSeaRouteXYRecorderParam();
                p.m_ReferenceType = REFERENCETYPE.REFERENCE_CYCLE;
                p.m_CentrePointX = 4; p.m_CentrePointY = 2; p.m_Length = 2;
                ctl.SetSignalInfosAndParam(chat.GetListSignalInfo(), p);
                PickOnline(ctl, channels.Signals);

                channels.Feed(new float[] { 3, 1, 45, 4, 2, 45 });
                Redrawn(chat);
                Command cursorType = new Command(OPERATE_ID.OPERATE_CURSORTYPE_CHANGE);
                cursorType.m_wParam = CURSOR_TYPE.CURSOR_TYPE_SINGLE;
                chat.ReceiveOperateID(cursorType);
                ((CURSOR)chat.GetAllLineController().Single().GetCursor()).SetCursorPos(0, 0);
                Redrawn(chat);
                // (3, 1) lies left of and below the centre: 3 - (4 - √3) and 1 - (2 - √3)
                Func<string, object> shown = f => typeof(SeaRouteXYRecorderControl).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ctl);
                Assert.Equal("0.73205", shown("m_DeltaX"));
                Assert.Equal("0.73205", shown("m_DeltaY"));
            }
        }
    }
}
