extern alias AnalogSetup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Algorithm;
using Channel;
using ObdeVio;
using ParamSetup;
using Xunit;
using ParamHelper = AnalogSetup::ParamSetup.ParamHelper;
using ParamGroupChannelMgr = AnalogSetup::ParamSetup.ParamGroupChannelMgr;

namespace Tests.AnalogSetupTests
{
    /// <summary>
    /// Utility.ImportsDir is shared state, so these run with the other tests that set it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class AnalogSetupTests
    {
        // two measure types with the ranges (meterages) the measure table allows each
        private const string CONFIG =
            "<Measure>" +
            "<MeasureType id=\"2\" name=\"Strain\" default=\"5\"><AllowMeterage id=\"5\"/><AllowMeterage id=\"6\"/></MeasureType>" +
            "<MeasureType id=\"4\" name=\"Voltage\" default=\"6\"><AllowMeterage id=\"6\"/><AllowMeterage id=\"7\"/></MeasureType>" +
            "<Meterage id=\"5\" name=\"Acc\" default=\"m/s^2\"><EU name=\"m/s^2\"/></Meterage>" +
            "<Meterage id=\"6\" name=\"Vel\" default=\"mm/s\"><EU name=\"mm/s\"/></Meterage>" +
            "<Meterage id=\"7\" name=\"Disp\" default=\"um\"><EU name=\"um\"/></Meterage>" +
            "</Measure>";

        private const int METERAGE = ParamShowDefine.SHOW_MEASURE_METERAGE;

        private static HardChannel Channel(int measureType, int machineChn)
        {
            HardChannel channel = new HardChannel();
            channel.SetMeasureType(measureType, 0);
            channel.m_nMacChnID = machineChn;
            return channel;
        }

        private static void WithMeasureTable(Action action)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, CONFIG);
            try
            {
                IniCfgQuery.SetFilePath(path);
                action();
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The channel grid gives each analog channel the ranges of its own measure type, read from the
        // measure table (not from the device) when the grid's option managers are built.
        [Fact]
        public void EachChannelIsOfferedTheRangesOfItsMeasureType()
        {
            WithMeasureTable(() =>
            {
                HardChannel strain1 = Channel(2, 0), strain2 = Channel(2, 1), voltage = Channel(4, 2);
                List<HardChannel> all = new List<HardChannel> { strain1, strain2, voltage };
                List<ParamGroupChannelMgr> mgrs = new List<ParamGroupChannelMgr>
                {
                    new ParamGroupChannelMgr(METERAGE, ParamHelper.GetFilterParamList(all, null, METERAGE))
                };

                Assert.Equal(new List<string> { "Acc", "Vel" }, ParamHelper.GetItems(strain1, null, METERAGE, mgrs));
                Assert.Equal(new List<string> { "Acc", "Vel" }, ParamHelper.GetItems(strain2, null, METERAGE, mgrs));
                Assert.Equal(new List<string> { "Vel", "Disp" }, ParamHelper.GetItems(voltage, null, METERAGE, mgrs));
            });
        }

        // A channel that no option group holds, as when no managers are built, is still offered the
        // ranges of its own measure type from the measure table.
        [Fact]
        public void AChannelOutsideTheOptionGroupsIsOfferedTheRangesOfItsMeasureType()
        {
            WithMeasureTable(() =>
            {
                HardChannel strain = Channel(2, 0), voltage = Channel(4, 1);
                List<ParamGroupChannelMgr> mgrs = new List<ParamGroupChannelMgr>
                {
                    new ParamGroupChannelMgr(METERAGE, ParamHelper.GetFilterParamList(new List<HardChannel> { strain }, null, METERAGE))
                };

                Assert.Equal(new List<string> { "Acc", "Vel" }, ParamHelper.GetItems(strain, null, METERAGE, null));
                Assert.Equal(new List<string> { "Vel", "Disp" }, ParamHelper.GetItems(voltage, null, METERAGE, mgrs));
            });
        }

        // Editing several channels at once offers only the ranges every one of them allows.
        [Fact]
        public void SeveralChannelsAreOfferedOnlyTheRangesTheyShare()
        {
            WithMeasureTable(() =>
            {
                List<HardChannel> mixed = new List<HardChannel> { Channel(2, 0), Channel(4, 1), Channel(2, 2) };
                Assert.Equal(new List<string> { "Vel" }, ParamHelper.GetSelectItems(mixed, null, METERAGE));

                // a channel whose measure type allows no range leaves nothing to offer
                mixed.Add(Channel(9, 3));
                Assert.Empty(ParamHelper.GetSelectItems(mixed, null, METERAGE));
            });
        }

        // The host's setup manager finds the analog list page under the key the system names for it
        // and creates its plug-in from the listed AnalogSetup.dll; the page needs a licence.
        [Fact]
        public void TheAnalogPageIsListedUnderItsSystemKeyAndNeedsALicence()
        {
            string dir = Path.Combine(Path.GetTempPath(), "analogimports" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Imports", "plugin.xml"), dir + "plugin.xml");
            string dll = typeof(ParamHelper).Assembly.Location;
            File.Copy(dll, dir + Path.GetFileName(dll));

            string old = Utility.ImportsDir;
            Utility.ImportsDir = dir;
            try
            {
                string path = new ParamSetupPluginManage().AddinStructs.Single(a => a.Key == SystemGlobalOption.ANALOG_PARAM_GUID).Path;
                ParamSetupInterface plugin = Utility.CreateInstance(Utility.ImportsDir + path, "ParamSetup.ParamSetupPlugin") as ParamSetupInterface;
                Assert.Equal("AnalogSetup", plugin.GetType().Assembly.GetName().Name);
                Assert.False(AuthQuery.Validate<ParamSetupInterface>(plugin, ExtFun.ToGuid(SystemGlobalOption.ANALOG_PARAM_GUID)));
            }
            finally
            {
                Utility.ImportsDir = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
