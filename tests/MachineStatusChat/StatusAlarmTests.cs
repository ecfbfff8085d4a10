extern alias MachineStatusChat;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Display;
using Tests.AnalysisManageTests;
using Xunit;
using MSC = MachineStatusChat::ViewControl;

namespace Tests.MachineStatusChatTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state (OnlineChannels), so this runs with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class StatusAlarmTests
    {
        // a forced repaint of JallaLor.DrawAllLine: the bar checks its data, takes the value and is drawn
        static void Repaint(MSC.DisplayControl bar)
        {
            bar.CheckNewData();
            bar.RefreshData();
            using (Bitmap bitmap = new Bitmap(500, 400))
            using (Graphics g = Graphics.FromImage(bitmap))
                bar.DrawBarControl(g);
        }

        [Fact]
        public void SteadyReadingBeyondTheLimit_RaisesOneAlarmOverSeveralRepaints_AndANewReadingAnother()
        {
            OnlineChannels channels = new OnlineChannels(1000, "v1");
            channels.Start();

            // JallaLor (its alarm and wave windows are WPF, which Mono cannot load) adds a clicked signal as a bar
            // (OPID_PUBLIC_ADD_SIGNAL, AddController: the shipped HardWareCfg.ini sets no threshold analysis) and
            // lists the bar's alarms (AddAlarmItem)
            MSC.SignalDataMgr data = new MSC.SignalDataMgr();
            MSC.DisplayParam param = new MSC.DisplayParam();
            Font font = SystemFonts.DefaultFont;
            StyleParamter style = new StyleParamter { FontTitle = font, FontXAxis = font, FontYAxis = font, FontChannel = font,
                FontInfoTitle = font, FontInfo = font, FontNote = font };
            MSC.DisplayControl bar = new MSC.DisplayControl(style, Brushes.White, channels.Signals[0], "OnLineRunSerialNumber", param,
                data.FindDispalyData(channels.Signals[0]), MSC.DisplayControl.GetDefaultLocation(),
                MSC.DisplayControl.GetDefaultWidth(param.m_DispalyType), MSC.DisplayControl.GetDefaultHeight(param.m_DispalyType), false);
            bar.SetLevelItems(null);
            bar.InitDefaultAlarmParam();
            List<float> alarms = new List<float>();
            bar.AddAlarmItemEvent += (name, value, time) => alarms.Add(value);

            // the settings panel: the first upper limit on, at 800 V (OPID_ALARM_UP1_ENABLE, OPID_ALARM_UP1_VALUE)
            param.AlarmModel.UpAlarm1 = true;
            bar.ChangeDisplayParam();
            param.AlarmModel.BrushForUpValue1 = new SolidBrush(Color.Red);
            param.AlarmModel.UpValue1 = 800;
            bar.ChangeDisplayParam();

            // 0.25·i V at 1000 Hz: 4 s end at 999.75 V, one more second at 1249.75 V
            for (int block = 0; block < 4; block++)
                channels.Feed(Enumerable.Range(block * 1000, 1000).Select(i => 0.25f * i).ToArray());
            for (int i = 0; i < 3; i++)
                Repaint(bar);
            Assert.Equal(new List<float> { 999.75f }, alarms);

            channels.Feed(Enumerable.Range(4000, 1000).Select(i => 0.25f * i).ToArray());
            Repaint(bar);
            Repaint(bar);
            Assert.Equal(new List<float> { 999.75f, 1249.75f }, alarms);
        }
    }
}
