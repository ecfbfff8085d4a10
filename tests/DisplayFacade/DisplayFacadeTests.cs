using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using Display;
using Xunit;

namespace Tests.DisplayFacadeTests
{
    public class DisplayFacadeTests
    {
        internal static Signal TimeSignal()
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.SetSampleFreq(100f);
            signal.SetSampleMode(0, false);
            signal.SetMaxScreenSize(1001);
            signal.SetMaxMinCoordValue(5, -5);
            return signal;
        }

        internal static bool AddLine(Chat chat, Signal x, Signal y)
        {
            LineAgent agent = new LineAgent();
            agent.m_XSignal = x;
            agent.m_YSignal = y;
            agent.setPositionInfo(true, 0, 0, 10, 0);
            AddLineInfo info;
            Assert.True(agent.GetLineCondition(out info));
            Command cmd = new Command(OPERATE_ID.OPERATE_ADD_LINE);
            cmd.m_wParam = info;
            return chat.ReceiveOperateID(cmd);
        }

        // a plug-in's own time signal, set up as 042's SerialChart and 185's LoadSignal do
        private static Signal BufferSignal(float freq, int bufferSize)
        {
            Signal signal = new Signal();
            signal.GetAttri().m_StateValid = 0;
            signal.SetColor(Color.Red.ToArgb());
            signal.SetUnit("V");
            signal.SetSampleFreq(freq, 1);
            signal.SetMacAndChnID(0, 0, 0, 0, 0);
            signal.SetXUnit("s");
            signal.ChangeSignalName("sine");
            signal.SetMaxMinCoordValue(2, -2);
            signal.SetSignalType(1);
            signal.SetDataBuffer(new DataBuffer(0));
            signal.SetSerialNumber(new Guid().ToString());
            signal.SetOnLineStatus(false);
            signal.ChangeReadType(true);
            signal.Reset();
            signal.SetSerialBufferSize(bufferSize);
            return signal;
        }

        // the pixel of a value on an axis, read off its first and last drawn scale marks
        private static double Pels(double value, List<double> values, List<Point> marks, bool x)
        {
            double first = x ? marks[0].X : marks[0].Y;
            double last = x ? marks[values.Count - 1].X : marks[values.Count - 1].Y;
            return first + (value - values[0]) * (last - first) / (values[values.Count - 1] - values[0]);
        }

        private static bool RedNear(Bitmap bmp, double x, double y)
        {
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                {
                    int px = (int)Math.Round(x) + dx, py = (int)Math.Round(y) + dy;
                    if (px < 0 || py < 0 || px >= bmp.Width || py >= bmp.Height) continue;
                    Color c = bmp.GetPixel(px, py);
                    if (c.R > 180 && c.G < 90 && c.B < 90) return true;
                }
            return false;
        }

        // Draws the chart; of the samples in the shown X range away from zero, counts those whose
        // pixel holds the line's colour and those whose mirrored value's pixel does.
        private static int[] Hits(BaseChat chat, BaseLineController line, float[] data, float freq)
        {
            int[] counts = new int[3];
            using (Bitmap bmp = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    chat.DrawAllLine(g);
                }
                PelsPosition pels = line.GetPelsPosition();
                List<double> xs = pels.m_aCoordScaleX, ys = pels.m_aCoordScaleY;
                for (int i = 0; i < data.Length; i++)
                {
                    if (i / freq > xs[xs.Count - 1] || Math.Abs(data[i]) < 0.5) continue;
                    double x = Pels(i / freq, xs, pels.m_aCoordScalePelsX, true);
                    counts[0]++;
                    if (RedNear(bmp, x, Pels(data[i], ys, pels.m_aCoordScalePelsY, false))) counts[1]++;
                    if (RedNear(bmp, x, Pels(-data[i], ys, pels.m_aCoordScalePelsY, false))) counts[2]++;
                }
            }
            return counts;
        }

        private static void AssertCurve(int[] counts, int least)
        {
            Assert.True(counts[0] > least, counts[0] + " samples shown");
            Assert.True(counts[1] > counts[0] * 9 / 10, counts[1] + " of " + counts[0] + " samples drawn");
            Assert.True(counts[2] < counts[0] / 10, counts[2] + " of " + counts[0] + " mirrored");
        }

        [Fact]
        public void CommonChatOnAControlDrawsAnAddedLineWhereItsSamplesFall()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 400, 300));
                chat.m_Parent = panel;
                Assert.IsType<CommonChat>(chat);

                // the buffer holds more than the samples, as a plug-in's own signal's may
                const float freq = 100f;
                Signal signal = BufferSignal(freq, 4096);
                LineAgent agent = new LineAgent();
                agent.m_YSignal = signal;
                agent.m_bBufferRead = true;
                AddLineInfo info;
                Assert.True(agent.GetLineCondition(out info));
                Command add = new Command(OPERATE_ID.OPERATE_ADD_LINE);
                add.m_wParam = info;
                Assert.True(chat.ReceiveOperateID(add));
                BaseLineController line = Assert.Single(chat.GetAllLineController());
                Assert.IsType<SerialSingleLineController>(line);

                // 10 s of a 0.2 Hz sine, handed in and refreshed as CommonPreview.UpdateDataSource does
                float[] data = new float[1000];
                for (int i = 0; i < data.Length; i++)
                    data[i] = (float)Math.Sin(2 * Math.PI * i / 500.0);
                signal.SaveSerialDataToBuffer(0, 0, data.Length, data, 0);
                signal.FireDataChangedEvent(false);
                chat.m_bRefresChat = true;
                chat.m_bProcessSampleData = true;
                chat.RefreshChat();
                Assert.Equal(data.Length, line.GetLineCoordData().Length);
                AssertCurve(Hits(chat, line, data, freq), 500);

                // X zoomed to the first 5 s, as a drag over the plot does with X zoom editing on
                PelsPosition pels = line.GetPelsPosition();
                Command edit = new Command(OPERATE_ID.OPERATE_CHANGE_XZOOMBTN);
                edit.m_wParam = true;
                chat.ReceiveOperateID(edit);
                Command zoom = new Command(OPERATE_ID.OPERATE_X_ZOOM);
                zoom.m_wParam = new Point((int)Pels(0, pels.m_aCoordScaleX, pels.m_aCoordScalePelsX, true), 100);
                zoom.m_lParam = new Point((int)Pels(5, pels.m_aCoordScaleX, pels.m_aCoordScalePelsX, true), 100);
                Assert.True(chat.ReceiveOperateID(zoom));
                Assert.InRange(line.GetOriginDataCondition().m_Position.ScreenEndTime, 4.8, 5.2);
                AssertCurve(Hits(chat, line, data, freq), 250);
            }
        }

        [Fact]
        public void PolarAndNoZoomChatsGetTheirOwnKind()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                DisplayFacade facade = new DisplayFacade();
                Rectangle rect = new Rectangle(0, 0, 300, 200);
                BaseChat polar = (BaseChat)facade.CreatePolarChat(panel.Handle, rect);
                Assert.IsType<PolarChat>(polar);
                Assert.False(polar.GetMiddleData().m_nXYChart);

                BaseChat noZoom = (BaseChat)facade.CreateNoZoomBtnCommonChat(panel.Handle, rect);
                Assert.False(noZoom.GetMiddleData().m_bHaveZoomInOutBtn);
            }
        }
    }
}
