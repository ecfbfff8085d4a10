extern alias RecorderChat;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Algorithm;
using Display;
using Project;
using Xunit;
using Recorder = RecorderChat::ViewControl.RecorderChat;
using RecorderChatParam = RecorderChat::ViewControl.RecorderChatParam;

namespace Tests.RecorderChatTests
{
    /// <summary>
    /// The recorder (159) draws the picked signals as curves of its multi-line chart and, on "取数"
    /// (command 586), records the single cursor's sample position and X value for the active run,
    /// which the take-point window (query 130) and the report (query 129) read back. Its control
    /// derives from 206's BaseControl, whose constructor makes a WPF object Mono cannot load, so the
    /// control is taken without running its constructor and given the project the host hands it.
    /// </summary>
    public class RecorderChatTests
    {
        static readonly Type ControlType = typeof(Recorder).Assembly.GetType("ViewControl.RecorderControl");

        static void Set(object o, string field, object value)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(o, value); return; }
            }
            throw new MissingFieldException(field);
        }

        /// <summary>
        /// The host's project as the control reads it (IProject.GetActiveIRun). The program's project,
        /// DHProject, holds a WPF window field Mono cannot load, so the test answers that one call.
        /// </summary>
        class ProjectHost : RealProxy
        {
            readonly IRun m_Active;
            public ProjectHost(IRun active) : base(typeof(IProject)) { m_Active = active; }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName != "GetActiveIRun")
                    throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(m_Active, null, 0, call.LogicalCallContext, call);
            }
        }

        static IProject ProjectWith(Run run)
        {
            run.Active = true;
            return (IProject)new ProjectHost(run).GetTransparentProxy();
        }

        static Run NamedRun(string name, string serial)
        {
            Run run = new Run();
            Assert.True(run.SetRunPath("C:\\Data\\" + name + "\\" + name + ".dhprj"));
            run.m_RunSerialNumber = serial;
            return run;
        }

        // the recorder chart on a panel, its control holding the project, with a 10 s sine curve
        static Recorder Chart(Panel panel, IProject project)
        {
            Recorder chat = new Recorder();
            new DisplayFacade().InitCommonChat(chat, panel.Handle, new Rectangle(0, 0, 400, 300));
            object control = FormatterServices.GetUninitializedObject(ControlType);
            Set(control, "m_Project", project);
            chat.m_Parent = (Control)control;

            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.SetSampleFreq(100f);
            signal.SetSampleMode(0, false);
            signal.SetMaxScreenSize(1001);
            signal.SetMaxMinCoordValue(2, -2);
            float[] data = new float[1000];
            for (int i = 0; i < data.Length; i++)
                data[i] = (float)Math.Sin(2 * Math.PI * i / 500.0);
            signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0);
            LineAgent agent = new LineAgent();
            agent.m_YSignal = signal;
            agent.setPositionInfo(true, 0, 0, 10, 0);
            AddLineInfo info;
            Assert.True(agent.GetLineCondition(out info));
            Command add = new Command(OPERATE_ID.OPERATE_ADD_LINE);
            add.m_wParam = info;
            Assert.True(chat.ReceiveOperateID(add));
            return chat;
        }

        static CURSOR SetCursor(Recorder chat, CURSOR_TYPE type, long pos)
        {
            Command cursorType = new Command(OPERATE_ID.OPERATE_CURSORTYPE_CHANGE);
            cursorType.m_wParam = type;
            chat.ReceiveOperateID(cursorType);
            CURSOR cursor = (CURSOR)Assert.Single(chat.GetAllLineController()).GetCursor();
            cursor.SetCursorPos(0, pos);
            return cursor;
        }

        static bool TakePoint(Recorder chat)
        {
            return chat.ReceiveOperateID(new Command((int)CommandID.CI_ADJUSTTIMEBASE));
        }

        // what the take-point window lists (query 130) for one run
        static Tuple<string, string, List<double>> Taken(Recorder chat, string serial)
        {
            QueryCommand query = new QueryCommand(130);
            Assert.True(chat.Query(query));
            var rows = (List<Tuple<string, string, List<double>>>)query.m_wParam;
            return rows.Find(r => r.Item2 == serial);
        }

        // the positions the report reads (query 129) for one run
        static List<long> Positions(Recorder chat, string serial)
        {
            QueryCommand query = new QueryCommand(129);
            Assert.True(chat.Query(query));
            var all = (Dictionary<string, List<long>>)query.m_wParam;
            List<long> positions;
            return all.TryGetValue(serial, out positions) ? positions : null;
        }

        [Fact]
        public void TakePointRecordsTheSingleCursorOnTheCurveForTheActiveRun()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Recorder chat = Chart(panel, ProjectWith(NamedRun("R1", "rec-job")));
                CURSOR cursor = SetCursor(chat, CURSOR_TYPE.CURSOR_TYPE_SINGLE, 250);
                QueryCommand screen = new QueryCommand(QUERY_ID.OPERATE_QUERY_POSITION);
                Assert.True(chat.Query(screen));
                long start = ((Position)screen.m_wParam).ScreenStartPos;

                Assert.True(TakePoint(chat));

                Assert.Equal(new List<long> { start + 250 }, Positions(chat, "rec-job"));
                var row = Taken(chat, "rec-job");
                Assert.Equal("R1", row.Item1);
                Assert.Equal(new List<double> { cursor.GetCoordValue(0).x }, row.Item3);
            }
        }

        [Fact]
        public void TakePointKeepsThreePointsAndNeedsTheSingleCursor()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Recorder chat = Chart(panel, ProjectWith(NamedRun("R2", "rec-three")));
                SetCursor(chat, CURSOR_TYPE.CURSOR_TYPE_DOUBLE, 100);
                Assert.True(TakePoint(chat));
                Assert.Null(Positions(chat, "rec-three"));

                for (int i = 1; i <= 4; i++)
                {
                    SetCursor(chat, CURSOR_TYPE.CURSOR_TYPE_SINGLE, 100 * i);
                    Assert.True(TakePoint(chat));
                }
                List<long> positions = Positions(chat, "rec-three");
                Assert.Equal(3, positions.Count);
                Assert.Equal(positions[0] + 200, positions[2]);
            }
        }

        [Fact]
        public void RunWithoutANameRecordsNothing()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Run run = new Run();
                run.m_RunSerialNumber = "rec-noname";
                Recorder chat = Chart(panel, ProjectWith(run));
                SetCursor(chat, CURSOR_TYPE.CURSOR_TYPE_SINGLE, 100);
                Assert.False(TakePoint(chat));
                Assert.Null(Positions(chat, "rec-noname"));
            }
        }

        [Fact]
        public void DeletingAPointFromTheWindowDropsItsPositionAndValue()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                Recorder chat = Chart(panel, ProjectWith(NamedRun("R3", "rec-del")));
                foreach (long pos in new long[] { 100, 200, 300 })
                {
                    SetCursor(chat, CURSOR_TYPE.CURSOR_TYPE_SINGLE, pos);
                    Assert.True(TakePoint(chat));
                }
                // the answers hand out the chart's own lists, so they are copied
                List<long> before = new List<long>(Positions(chat, "rec-del"));
                List<double> valuesBefore = new List<double>(Taken(chat, "rec-del").Item3);

                // the window sends the run and the 1-based point number (TakeDataWindow)
                Command del = new Command((int)CommandID.CI_SETCURSOR);
                del.m_wParam = "rec-del";
                del.m_lParam = 2;
                Assert.True(chat.ReceiveOperateID(del));

                Assert.Equal(new List<long> { before[0], before[2] }, Positions(chat, "rec-del"));
                Assert.Equal(new List<double> { valuesBefore[0], valuesBefore[2] }, Taken(chat, "rec-del").Item3);
            }
        }

        [Fact]
        public void SavedPointsLoadBackOnlyForRunsStillInTheProject()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Type helperType = typeof(Recorder).Assembly.GetType("ViewControl.RecorderChatHelper");
            FieldInfo paramField = helperType.GetField("recorderParam");

            object saver = Activator.CreateInstance(helperType);
            var saved = (List<RecorderChatParam>)paramField.GetValue(saver);
            saved.Add(new RecorderChatParam(new List<long> { 1250, 0, 1300 }, new List<double> { 2.5, 3.0 }, "R1", "kept"));
            saved.Add(new RecorderChatParam(new List<long> { 40 }, new List<double> { 0.4 }, "R9", "gone"));
            helperType.GetMethod("SaveParam").Invoke(saver, new object[] { dir });

            object loader = Activator.CreateInstance(helperType);
            helperType.GetMethod("LoadParam").Invoke(loader, new object[] { dir, new List<string> { "kept" } });
            var loaded = (List<RecorderChatParam>)paramField.GetValue(loader);
            RecorderChatParam run = Assert.Single(loaded);
            Assert.Equal("kept", run.runSerNUM);
            Assert.Equal("R1", run.runName);
            // a position of 0 reads as no position
            Assert.Equal(new List<long> { 1250, 1300 }, run.saveCursor);
            Assert.Equal(new List<double> { 2.5, 3.0 }, run.savePointX);
        }
    }
}
