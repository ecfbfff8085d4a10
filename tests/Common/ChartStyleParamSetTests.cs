using System;
using System.IO;
using Common;
using Display;
using Xunit;

namespace Tests.CommonTests
{
    [Collection("FuntionLib.Funtion")]
    public class ChartStyleParamSetTests
    {
        [Fact]
        public void StyleIsReadFromTheStyleFileAndTheChoiceIsKept()
        {
            string oldDir = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "chartstyle_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Data/Config/Chart"));
            File.WriteAllText(Path.Combine(dir, "ChartStyles.xml"),
                "<ChartStyles><BlackChartStyle><ClrTitle Value=\"-65536\"/></BlackChartStyle></ChartStyles>");
            try
            {
                Environment.CurrentDirectory = dir;
                ChartStyleParamSet set = new ChartStyleParamSet();
                // no saved choice yet: white
                Assert.Equal(CHART_STYLE.WHITE, set.GetStyleEnum());

                set.SetStyle(CHART_STYLE.BLACK, true);
                Assert.Equal(CHART_STYLE.BLACK, set.GetStyleEnum());
                Assert.Equal(-65536, set.GetStyle().ClrTitle.ToArgb());

                set.SetStyleType();
                Assert.Equal(CHART_STYLE.BLACK, new ChartStyleParamSet().GetStyleEnum());
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(dir, true);
            }
        }
    }
}
