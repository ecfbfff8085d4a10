extern alias MachineStatusChat;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Xunit;
using MSC = MachineStatusChat::ViewControl;

namespace Tests.MachineStatusChatTests
{
    public class MachineStatusChatTests
    {
        [Fact]
        public void ChannelValues_AreKeptPerLevelInLevelOrder()
        {
            // The values a channel takes at each level (%) feed the blue curve of the status bar
            var values = new MSC.SiganlValue(null);
            int appended = 0, reset = 0;
            values.AddNewValue += (i, item) => appended++;
            values.ResetValue += list => reset++;

            values.AddValueItem(50f, 2.0f);
            values.AddValueItem(90f, 3.0f);
            values.AddValueItem(10f, 1.0f);

            Assert.Equal(new[] { 10f, 50f, 90f }, values.ValueItems.Select(v => v.Level).ToArray());
            Assert.Equal(new[] { 1.0f, 2.0f, 3.0f }, values.ValueItems.Select(v => v.Value).ToArray());
            Assert.Equal(2, appended);   // 50 and 90 go to the end
            Assert.Equal(1, reset);      // 10 is inserted before them
        }

        [Fact]
        public void ValueAtAnExistingLevel_ReplacesItInsteadOfAddingAnother()
        {
            var values = new MSC.SiganlValue(null);
            values.AddValueItem(50f, 2.0f);
            values.AddValueItem(50.000001f, 4.0f);

            Assert.Single(values.ValueItems);
            Assert.Equal(4.0f, values.ValueItems[0].Value);
        }

        [Fact]
        public void ThresholdCurves_SavedAndLoaded_AreFoundByChannelName()
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement(MSC.ThresholdFile.Xml_ThresholdFile);
            doc.AppendChild(root);
            XmlElement itemElement = doc.CreateElement(MSC.ThresholdItem.Xml_ThresholdItem);
            new MSC.ThresholdItem("Ch1", new[] { new MSC.LevelItem(0f, 10f), new MSC.LevelItem(100f, 30f) }).SaveLayOut(itemElement);
            root.AppendChild(itemElement);

            var file = new MSC.ThresholdFile();
            file.LoadLayOut(root);

            MSC.ThresholdItem found;
            Assert.True(file.FindThresholdItem("Ch1", out found));
            Assert.Equal(new[] { 0f, 100f }, found.LevelItems.Select(l => l.Level).ToArray());
            Assert.Equal(new[] { 10f, 30f }, found.LevelItems.Select(l => l.Value).ToArray());

            Assert.False(file.FindThresholdItem("Ch2", out found));
            Assert.Null(found.LevelItems);
        }

        [Fact]
        public void AlarmRecords_WrittenUnderACommaDecimalCulture_AreReadBackWhole()
        {
            // JallaLor appends each alarm to the alarm file (AddAlarmItem) and the alarm window reads pages of it back
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                var alarms = new MSC.AlarmDataParam();
                alarms.InitAlarmFile(folder);
                alarms.WriteAllAlarmData("Ch1", 812.5f, "15.01.2026 12:30:00");

                List<string> names, times;
                List<float> values;
                alarms.ReadAlarmTableData(1, 1, out names, out values, out times);
                Assert.Equal(new[] { "Ch1" }, names);
                Assert.Equal(new[] { 812.5f }, values);
                Assert.Equal(new[] { "15.01.2026 12:30:00" }, times);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
