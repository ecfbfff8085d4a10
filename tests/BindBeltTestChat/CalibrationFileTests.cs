extern alias BindBeltTestChat;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using BindBeltTestChat::ViewControl;
using Xunit;

namespace Tests.BindBeltTestChatTests
{
    public class CalibrationFileTests
    {
        [Fact]
        public void MeasuredStrains_ComeBackFromTheCalibrationFile_UnderACommaDecimalCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            string file = Path.GetTempFileName();
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // ControlsManage: the setting file first, then each belt's calibration under its key, read back by key
                new StruBindBeltCalibrateSetting().SaveToFile(file, "StruBindBeltCalibrateSettingName");
                StrMeasPointsInfo level = new StrMeasPointsInfo();
                level.fltStrainMeasValue.AddRange(new[] { 101.5f, 98.25f, 100f });
                StruBindBeltCalibrateInfo saved = new StruBindBeltCalibrateInfo();
                saved.m_ListStrMeasPointsInfo.Add(level);
                saved.SaveToFile(file, "struBindBeltCalibrateInfo0");

                StruBindBeltCalibrateInfo loaded = new StruBindBeltCalibrateInfo();
                loaded.LoadFromFile(file, null, "struBindBeltCalibrateInfo0");
                Assert.Equal(new List<float> { 101.5f, 98.25f, 100f }, loaded.m_ListStrMeasPointsInfo[0].fltStrainMeasValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
