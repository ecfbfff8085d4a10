extern alias DigitalChat;
using System;
using System.Drawing;
using System.Linq;
using Algorithm;
using Display;
using ObdeVio;
using Tests.AnalysisManageTests;
using Xunit;
using Readout = DigitalChat::ViewControl.NewDigitalChat;

namespace Tests.DigitalChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state (OnlineChannels), so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class DigitalReadoutTests
    {
        // The readout NewDigitalChatView.AddController makes for a channel clicked in the tree (its view lays the
        // cells out by BaseControl.ControlMoveProcesser, whose WPF window field Mono cannot load, so the readout is
        // set up here as AddController sets it up), with the statistic and decimals the settings panel sent.
        static Readout Add(Signal signal, int statType, int dotLen)
        {
            Readout readout = new Readout();
            readout.GetNewGetDigitalSignalValue().SetXCalType(0);
            readout.GetNewGetDigitalSignalValue().m_SelectSignal = signal;
            readout.GetNewDrawDigitalGraph().SignalName = signal.GetName();
            readout.GetNewGetDigitalSignalValue().m_SignalType = signal.GetSignalType();
            readout.GetNewGetDigitalSignalValue().m_SerialNumber = signal.GetSerialNumber();
            readout.GetNewGetDigitalSignalValue().SetDotLen(dotLen);
            readout.GetNewGetDigitalSignalValue().SetIsBalance(true);
            readout.GetNewGetDigitalSignalValue().SetStatType(statType);
            Font font = SystemFonts.DefaultFont;
            readout.GetNewDrawDigitalGraph().SetStyle(new StyleParamter { FontTitle = font, FontXAxis = font, FontYAxis = font,
                FontChannel = font, FontInfoTitle = font, FontInfo = font, FontNote = font });
            readout.GetNewGetDigitalSignalValue().SetIntervalTime(0.5);
            readout.GetNewGetDigitalSignalValue().SetIsAnalysisChat(false);
            readout.GetNewDrawDigitalGraph().ReCalculate(new Rectangle(0, 0, 232, 96));
            // the add command's SetValue
            readout.GetNewGetDigitalSignalValue().GetDataFromSignal();
            return readout;
        }

        // a repaint as NewDigitalChatView.DrawAllLine paints each readout; the text it shows
        static string Shown(Readout readout)
        {
            readout.GetCurrentDrawStr();
            using (Bitmap bitmap = new Bitmap(232, 96))
            using (Graphics g = Graphics.FromImage(bitmap))
                readout.DrawChat(g);
            return readout.GetNewGetDigitalSignalValue().GetStrCurrentValue();
        }

        [Fact]
        public void ReadoutOfAClickedChannel_ShowsTheMeanAndTheInstantValueChosenFromTheStatisticList()
        {
            OnlineChannels channels = new OnlineChannels(1000, "d1");
            channels.Start();
            // DigitalView lists this text split at commas (StatDataType.SetDataType) and sends the picked index (405)
            string[] stats = MultiLanguage.GetText(2555).Split(',');
            Readout mean = Add(channels.Signals[0], Array.IndexOf(stats, "Mean"), 2);
            Readout instant = Add(channels.Signals[0], Array.IndexOf(stats, "Instant"), 1);

            // y = i/8 at 1000 Hz, 4 s: the last 0.5 s averages 468.6875, the last sample is 499.875
            for (int block = 0; block < 4; block++)
                channels.Feed(Enumerable.Range(block * 1000, 1000).Select(i => i / 8f).ToArray());

            Assert.Equal(468.69.ToString("0.00"), Shown(mean));
            Assert.Equal(499.9.ToString("0.0"), Shown(instant));
        }
    }
}
