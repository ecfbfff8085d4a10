extern alias ScaleCliqueSetup;
using System.IO;
using System.Linq;
using System.Xml;
using Algorithm;
using Channel;
using ObdeVio;
using ParamSetup;
using Xunit;
using WPFParam = ScaleCliqueSetup::ParamSetup.WPFParam;

namespace Tests.ScaleCliqueSetupTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ScaleCliqueSetupTests
    {
        // The host asks for the scale-group channel page by the key the system names for it; the
        // manager finds the plug-in class though the part spells it ParamSetupPlugIn, and it passes
        // the licence check.
        [Fact]
        public void TheManagerCreatesTheScaleCliquePluginFromItsEntry()
        {
            string old = Utility.ImportsDir;
            Utility.ImportsDir = Path.Combine(Utility.BaseDir, "Imports") + Path.DirectorySeparatorChar;
            try
            {
                string path = new ParamSetupPluginManage().AddinStructs.Single(a => a.Key == SystemGlobalOption.SCALECLIQUE_PARAM_GUID).Path;
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.Equal("ScaleCliqueSetup", plugin.GetType().Assembly.GetName().Name);
                Assert.True(AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(SystemGlobalOption.SCALECLIQUE_PARAM_GUID)));
            }
            finally
            {
                Utility.ImportsDir = old;
            }
        }

        // The channel editor snapshots the hardware channel when it opens; a description typed in
        // it goes to the hardware channel, and Cancel loads the snapshot back and refreshes the row.
        [Fact]
        public void CancelInTheEditorBringsTheDescriptionBack()
        {
            HardChannel hard = new HardChannel();
            hard.m_nChannelStyle = (int)CHANNEL_STYLE.VIRTUALSCALECLIQUE_CHANNEL;
            hard.m_cDetail = "scale 1";
            hard.m_MeasureInfo = new PWMChnParam();
            WPFParam row = WPFParam.CreateWPFChannel(null, hard);
            XmlElement snapshot = new XmlDocument().CreateElement("Channel");
            hard.Save(snapshot);

            row.SignalDetail = "edited";
            row.m_HardChannel.m_cDetail = "edited";
            hard.Load(snapshot, true);
            row.RefreshParam();

            Assert.Equal("scale 1", row.SignalDetail);
            Assert.Same(hard.m_MeasureInfo, row.m_PWMChnParam);
        }
    }
}
