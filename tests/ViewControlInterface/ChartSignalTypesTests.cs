extern alias TrialChat;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Algorithm;
using ObdeVio;
using Tests.AnalysisManageTests;
using ViewControl;
using Xunit;
using WpfSignal = TrialChat::ViewControl.WpfSignal;

namespace Tests.ViewControlInterfaceTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class ChartSignalTypesTests
    {
        /// <summary>The host's chart manager over the program's Imports folder, with the shipped chart settings file.</summary>
        class Charts : ChatPluginManage
        {
            /// <summary>
            /// The types the listed chart is given: its plug-in as the manager makes it, and
            /// ViewControlPluginInterface.InitBaseControl's lookup of its ChatShortName in the settings
            /// (GetBaseControl itself builds WPF views Mono cannot load).
            /// </summary>
            public int[] SupportedTypes(string path)
            {
                File.Copy(Path.Combine(Utility.BaseDir, path), Utility.ImportsDir + path, true);
                string key = m_AddinStructs.Single(a => a.Path == path).Key;
                var plugin = (ViewControlPluginInterface)typeof(ChatPluginManage)
                    .GetMethod("GetInterfaceManage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, new object[] { key });
                return ViewControlParam.GetChatInputSignalID(m_CfgNode, plugin.ChatShortName);
            }
        }

        [Fact]
        public void ListedChartsGetTheirSignalTypes_AndTheTrialTableShowsAnOnlineChannel()
        {
            int[] trial;
            string old = Utility.ImportsDir;
            Utility.ImportsDir = OnlineChannels.TestImportsDir;
            try
            {
                Charts charts = new Charts();
                Assert.Equal(new[] { SIGNAL_TYPE.SIGNAL_TYPE_TIME, SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME, SIGNAL_TYPE.SIGNAL_TYPE_BODE },
                    charts.SupportedTypes("RecorderChat.dll"));
                // the FFT chart computes its spectrum from the time signal it is given; the 2D chart draws spectra as they are
                Assert.Equal(new[] { SIGNAL_TYPE.SIGNAL_TYPE_TIME }, charts.SupportedTypes("FFTChat.dll"));
                Assert.Contains(SIGNAL_TYPE.SIGNAL_TYPE_FFT, charts.SupportedTypes("TwoDChat.dll"));
                // TrialChat is licence-marked: followed behind the check
                trial = charts.SupportedTypes("TrialChat.dll");
            }
            finally
            {
                Utility.ImportsDir = old;
            }
            Assert.Equal(new[] { SIGNAL_TYPE.SIGNAL_TYPE_TIME, SIGNAL_TYPE.SIGNAL_TYPE_STAT, SIGNAL_TYPE.SIGNAL_TYPE_CAN }, trial);

            // TrialControl.Init hands these to its TrialGlobal (whose fields name WPF types Mono cannot load), which
            // offers the online query's signals of them (GetChannelsAndSignals, GetVirChannelInputSingal)
            OnlineChannels channels = new OnlineChannels(1000, "A", "B");
            channels.Start();
            channels.Feed(new[] { 1.23f, -0.5f });
            List<Signal> offered = new List<Signal>();
            channels.Manage.m_OnlineSignalQuery.FindSignal(trial.ToList(), ref offered, true, false);

            // the channels its column chooser and virtual-channel editor offer, and their values in the table
            Assert.Equal(new[] { "A", "B" }, offered.Select(s => s.GetSerialNumber()));
            Assert.Equal(new[] { "1.23", "-0.5" }, offered.Select(s =>
            {
                WpfSignal row = new WpfSignal(null, s);
                row.GetCurrentPosValue();
                return row.TopTableData;
            }));
        }
    }
}
