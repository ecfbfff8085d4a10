using System.Collections.Generic;
using System.IO;
using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class IniCfgQueryTests
    {
        private const string CONFIG =
            "<Measure>" +
            "<InstrumentType id=\"13\" name=\"DH5922\" rebackdata=\"1\" move=\"0\" editid=\"0\" image=\"a.png\"/>" +
            "<InstrumentType id=\"14\" name=\"DH5923\" rebackdata=\"0\" move=\"1\" editid=\"0\"/>" +
            "<MeasureType id=\"2\" name=\"Strain\" default=\"5\"><AllowMeterage id=\"5\"/></MeasureType>" +
            "<Meterage id=\"5\" name=\"Acc\" default=\"m/s^2\"><EU name=\"m/s^2\"/><EU name=\"um\"/></Meterage>" +
            "</Measure>";

        [Fact]
        public void ConfigTablesAnswerInstrumentMeasureAndUnitQueries()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, CONFIG);
            try
            {
                IniCfgQuery.SetFilePath(path);
                Assert.True(IniCfgQuery.IsExistRebackData(13, 6));
                // an instrument without its image attribute is not loaded
                Assert.False(IniCfgQuery.IsExistMoveInstr(14, 6));
                Assert.Equal("Strain", IniCfgQuery.GetMeasureTypeName(2));
                Assert.Equal(new List<int> { 5 }, IniCfgQuery.GetMeterageIDByMeasureType(2));
                Assert.Equal(new List<string> { "m/s²", "μm" }, IniCfgQuery.GetUnitByMeterage(5));

                // the group manager asks the same table whether any group can resend data
                GroupChannelManage manage = new GroupChannelManage();
                ChannelGroup group = new ChannelGroup();
                group.Load(ObdeVio.ExtFun.ToXmlDoc("<G><InstrumentType>13</InstrumentType></G>").DocumentElement);
                manage.GetAllChannelGroup().Add(group);
                Assert.True(manage.IsExistDataRebackFunc());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
