extern alias ExampleChat;
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.ExampleChatTests
{
    public class ExampleChatTests
    {
        [Fact]
        public void ReportLayout_DrawsSavedDataScaledToParent()
        {
            // ExampleChat is internal; the plug-in creates it as ExampleChat(isForWord)
            Type t = typeof(ExampleChat::ViewControl.ExampleControl).Assembly.GetType("ViewControl.ExampleChat");
            Display.Chat chat = (Display.Chat)Activator.CreateInstance(t, new object[] { true });
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Chat><LineControl><PenColor>" + Color.Red.ToArgb() + "</PenColor><SignalInfo><RunSerial>r</RunSerial>"
                + "<SignalSerial>s</SignalSerial><SignalType>0</SignalType></SignalInfo></LineControl>"
                + "<LineSourceDataX>0,1,2</LineSourceDataX><LineSourceDataY>4,0,2</LineSourceDataY></Chat>");
            chat.LoadLayOut(doc.DocumentElement);
            chat.m_Parent = new Panel { Width = 200, Height = 400 };

            using (Bitmap bmp = new Bitmap(200, 400))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    chat.DrawAllLine(g);
                }
                // points (0,100) (100,300) (200,200): max at height/4, min at 3*height/4
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(50, 200).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(150, 250).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(50, 100).ToArgb());
            }
        }

        [Fact]
        public void LayoutSavedWithLiveDataUnderACommaDecimalCulture_DrawsTheSameLineInTheReport()
        {
            Type t = typeof(ExampleChat::ViewControl.ExampleControl).Assembly.GetType("ViewControl.ExampleChat");
            // a live channel at 4 Hz holding three samples
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.GetAttri().m_IsRealTime = true;
            signal.SetSampleFreq(4f);
            signal.SetColor(Color.Red.ToArgb());
            signal.SaveSerialDataToBuffer(0, 0, 3, new float[] { 4, 0, 2 });
            signal.SetTotalDataCount(3);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // the live chart shows the signal (command 3), takes its samples, and saves its layout with data
                Display.Chat live = (Display.Chat)Activator.CreateInstance(t, new object[] { false });
                live.ReceiveOperateID(new Display.Command(3, -1, signal, "r"));
                signal.FireDataChangedEvent(true);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<Chat/>");
                live.SaveLayOut(doc.DocumentElement, null, true);

                // the report chart loads that layout
                Display.Chat report = (Display.Chat)Activator.CreateInstance(t, new object[] { true });
                report.LoadLayOut(doc.DocumentElement);
                report.m_Parent = new Panel { Width = 200, Height = 400 };
                using (Bitmap bmp = new Bitmap(200, 400))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        report.DrawAllLine(g);
                    }
                    // times 0, 0.25, 0.5 s: points (0,100) (100,300) (200,200)
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(50, 200).ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(150, 250).ToArgb());
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
