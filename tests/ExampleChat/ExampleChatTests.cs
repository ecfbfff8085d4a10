extern alias ExampleChat;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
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
    }
}
