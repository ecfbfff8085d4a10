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

        private static int ChangedPixels(Bitmap bmp, Color background)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() != background.ToArgb()) n++;
            return n;
        }

        [Fact]
        public void CommonChatOnAControlBuildsAndDrawsAnAddedLine()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                BaseChat chat = (BaseChat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, 400, 300));
                chat.m_Parent = panel;
                Assert.IsType<CommonChat>(chat);
                Assert.False(chat.GetMiddleData().m_nXYChart);

                Assert.True(AddLine(chat, null, TimeSignal()));
                BaseLineController line = Assert.Single(chat.GetAllLineController());
                Assert.IsType<SerialSingleLineController>(line);
                // the create module gave the line its coordinate, pixel, drawing and respond objects
                Assert.IsType<CoordDataOffer_Continue>(line.m_CoordDataOffer);
                Assert.NotNull(line.GetCalXPels());
                Assert.NotNull(line.m_DrawGraph.m_DrawLine);
                Assert.NotNull(line.m_OperateRespond.m_MenuRespond);
                // the view-resize command of the facade laid the line out over the whole area
                Assert.Equal(new Rectangle(0, 0, 400, 300), line.GetLineArea().m_SingleRect);

                using (Bitmap bmp = new Bitmap(400, 300))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        chat.DrawAllLine(g);
                    }
                    // panel, axes, scale values and cursor readout are drawn
                    Assert.True(ChangedPixels(bmp, Color.White) > 40000);
                }
            }
        }

        [Fact]
        public void XYPolarAndNoZoomChatsGetTheirOwnKind()
        {
            using (Panel panel = new Panel { Size = new Size(300, 200) })
            {
                DisplayFacade facade = new DisplayFacade();
                Rectangle rect = new Rectangle(0, 0, 300, 200);
                BaseChat xy = (BaseChat)facade.CreateXYChat(panel.Handle, rect);
                Assert.IsType<XYChat>(xy);
                Assert.True(xy.GetMiddleData().m_nXYChart);

                BaseChat polar = (BaseChat)facade.CreatePolarChat(panel.Handle, rect);
                Assert.IsType<PolarChat>(polar);
                Assert.False(polar.GetMiddleData().m_nXYChart);

                BaseChat noZoom = (BaseChat)facade.CreateNoZoomBtnCommonChat(panel.Handle, rect);
                Assert.False(noZoom.GetMiddleData().m_bHaveZoomInOutBtn);
            }
        }
    }
}
