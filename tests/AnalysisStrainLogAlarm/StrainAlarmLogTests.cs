extern alias AnalysisStrainLogAlarm;
using System.IO;
using System.Xml;
using Xunit;
using StrainAlarmLogAlgorithm = AnalysisStrainLogAlarm::Algorithm.StrainAlarmLogAlgorithm;
using WpfSignal = AnalysisStrainLogAlarm::Algorithm.StrainAlarm.WpfSignal;

namespace Tests.AnalysisStrainLogAlarmTests
{
    // The group that writes the alarm log holds its WPF alarm window and cannot load under Mono;
    // the limits each channel's alarm is checked against come from the saved algorithm.
    public class StrainAlarmLogTests
    {
        static StrainAlarmLogAlgorithm Load(string type, string info)
        {
            XmlElement node = new XmlDocument().CreateElement("Algorithm");
            node.AppendChild(node.OwnerDocument.CreateElement("ALARMTYPE")).InnerText = type;
            node.AppendChild(node.OwnerDocument.CreateElement("ALARMINFO")).InnerText = info;
            StrainAlarmLogAlgorithm alg = new StrainAlarmLogAlgorithm();
            alg.LoadDHAlgorithm(node, Path.GetTempPath(), false, false);
            return alg;
        }

        // The panel's row for an outside-window alarm of -8..8 holds the limits as it writes them back,
        // "-8,8" (MainPanel.GetWpfSignalAlarmInfo); saved and reopened, the channel alarms outside -8..8 again.
        [Fact]
        public void SavedAlarmsGiveAThresholdOrAWindow()
        {
            Assert.Equal(400f, Load(WpfSignal.HIGH_ALARM_TYPE_STR, "400").YuZhi);
            StrainAlarmLogAlgorithm alg = new StrainAlarmLogAlgorithm();
            alg.SetWpfSignal(new WpfSignal(alg) { AlarmType = WpfSignal.WINDOWOUT_ALARM_TYPE_STR, AlarmInfo = "-8,8" });
            XmlElement node = new XmlDocument().CreateElement("Algorithm");
            alg.SaveAlgorithm(node);
            StrainAlarmLogAlgorithm window = new StrainAlarmLogAlgorithm();
            window.LoadDHAlgorithm(node, Path.GetTempPath(), false, false);
            Assert.Equal(-8f, window.LowLimite);
            Assert.Equal(8f, window.UpLimite);
            Assert.Equal(WpfSignal.WINDOWOUT_ALARM_TYPE, window.GetWpfSignal().GetAlarmTypeVal());
        }

        // A window whose low limit is not below its high limit, or a threshold given as a window,
        // keeps the defaults (0 to 1, threshold 0).
        [Fact]
        public void AReversedWindowOrAWindowForAThresholdIsIgnored()
        {
            StrainAlarmLogAlgorithm reversed = Load(WpfSignal.WINDOWIN_ALARM_TYPE_STR, "8,-8");
            Assert.Equal(0f, reversed.LowLimite);
            Assert.Equal(1f, reversed.UpLimite);
            Assert.Equal(0f, Load(WpfSignal.LOW_ALARM_TYPE_STR, "1,2").YuZhi);
        }
    }
}
