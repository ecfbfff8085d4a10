extern alias LightChat;
using System.Drawing;
using Algorithm;
using Xunit;
using DisplayControl = LightChat::ViewControl.DisplayControl;

namespace Tests.LightChatTests
{
    public class LampTests
    {
        [Fact]
        public void LiveSignalLamp_IsRedForANonZeroLastSample_AndGreenForZero()
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSampleFreq(100f);
            signal.SetOnLineStatus(true);
            signal.ChangeSignalName("DI1");
            // the lamp LightChat adds for the signal, laid out in a 100 x 100 cell
            DisplayControl lamp = new DisplayControl(signal, "Run1", new PreviewInfo());
            lamp.ReCalculate(new Rectangle(0, 0, 100, 100));

            signal.SaveSerialDataToBuffer(0, 0, 3, new float[] { 0, 0, 2 }, 0, null, 0, true);
            Assert.Equal(Color.Red.ToArgb(), LampColour(lamp));
            signal.SaveSerialDataToBuffer(0, 3, 1, new float[] { 0 }, 0, null, 0, true);
            Assert.Equal(Color.Green.ToArgb(), LampColour(lamp));
        }

        /// <summary>LightChat.DrawAllLine: new data, then the lamp drawn; the colour at the lamp's middle.</summary>
        private static int LampColour(DisplayControl lamp)
        {
            using (Bitmap bmp = new Bitmap(100, 100))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    lamp.GetNewData();
                    lamp.Refresh(g);
                }
                return bmp.GetPixel(50, 35).ToArgb();
            }
        }
    }
}
