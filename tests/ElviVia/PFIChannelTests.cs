extern alias ElviVia;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Channel;
using ObdeVio;
using ParamSetup;
using Xunit;
using WpfChannel28314I = ElviVia::ParamSetup.WpfChannel28314I;
using WpfChannel28144I = ElviVia::ParamSetup.WpfChannel28144I;

namespace Tests.ElviViaTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class PFIChannelTests
    {
        private static string ChannelModel(ChannelInfo28000 chn)
        {
            XmlElement node = new XmlDocument().CreateElement("ChannelInfo28000");
            chn.Save(node);
            return node.OuterXml;
        }

        // After an IEPE cell is changed the conditioning unit hands back the channel's model; the row
        // loads it and shows the IEPE excitation, input configuration and range with the unit's
        // choice lists.
        [Fact]
        public void AnIEPEChannelShowsTheModelTheUnitHandsBack()
        {
            ChannelParam28314I param = new ChannelParam28314I();
            param.m_fltIEPE = 4;
            param.m_strInputConfig = "SE";
            param.m_fltFSIN = 10;
            ChannelInfo28000 sent = new ChannelInfo28000() { m_nChnID = 3, m_nCardType = 0, m_nMeasureType = 3, m_pChannelParam = param };
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<ParamList28000><ChnID>3</ChnID><IEPEList>0|4|8</IEPEList><InputConfigList>SE|DIFF</InputConfigList></ParamList28000>");
            ChannelParamList28000 lists = new ChannelParamList28000();
            lists.Load(doc.DocumentElement);

            ChannelInfo28000 chn = new ChannelInfo28000();
            chn.Load(ChannelModel(sent));
            WpfChannel28314I row = WpfChannel28314I.CreateWpfBaseChannelInfo(chn, new List<ChannelParamList28000>() { lists });
            row.InitItems();

            Assert.Equal(3, row.ChnID);
            Assert.Equal("4", row.IEPE);
            Assert.Equal("SE", row.InputConfig);
            Assert.Equal(10f, row.FSIN);
            Assert.Equal(new[] { "0", "4", "8" }, row.IEPEItems);
            Assert.Equal(new[] { "SE", "DIFF" }, row.InputConfigItems);
        }

        // A strain row shows the bridge values its own parameters give after the base bridge
        // values, so EXC is the strain card's.
        [Fact]
        public void AStrainRowShowsItsGageAndExcitation()
        {
            ChannelParam28144I param = new ChannelParam28144I();
            param.m_fltGageFactor = 2.1f;
            param.m_fltGageRes = 120;
            param.m_fltEXC = 5;
            param.m_strBalMode = "BAL";
            ChannelInfo28000 chn = new ChannelInfo28000();
            chn.Load(ChannelModel(new ChannelInfo28000() { m_nChnID = 1, m_nCardType = 1, m_nMeasureType = 0, m_pChannelParam = param }));

            WpfChannel28144I row = WpfChannel28144I.CreateWpfChannel28144I(chn, new List<ChannelParamList28000>());

            Assert.IsType<ChannelParam28144I>(chn.m_pChannelParam);
            Assert.Equal(2.1f, row.GageFactor);
            Assert.Equal(120f, row.GageRes);
            Assert.Equal(5f, row.EXC);
            Assert.Equal("BAL", row.BalMode);
        }

        // The host asks for the conditioning-unit page by the key the plug-in list gives ElviVia;
        // the manager finds the plug-in class though ElviVia spells it ParamSetupPlugIn, and the
        // page needs a licence.
        [Fact]
        public void TheManagerCreatesThePFIPluginAndItNeedsALicence()
        {
            const string key = "2F6CB0C6-CF21-47DF-B03D-80E4E483DECC";
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                string path = new ParamSetupPluginManage().AddinStructs.Single(a => a.Key == key).Path;
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.Equal("ElviVia", plugin.GetType().Assembly.GetName().Name);
                Assert.False(AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(key)));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }
    }
}
