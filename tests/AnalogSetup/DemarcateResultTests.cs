using System.IO;
using System.Linq;
using Channel;
using ObdeVio;
using Xunit;

namespace Tests.AnalogSetupTests
{
    /// <summary>
    /// The calibration result window (ParamSetup.DemarcateResultWindow, opened by the calibration
    /// chat's "output coefficients" with its bool false) is WPF; its save hands the run's channels
    /// to GroupChannelManage.SaveCalibrateCoief, which is followed here.
    /// </summary>
    public class DemarcateResultTests
    {
        private static HardChannel Analog(int machineChn, bool verified, bool used, params float[] coef)
        {
            HardChannel channel = new HardChannel();
            channel.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;
            channel.m_nMacChnID = machineChn;
            // as the device keeps what the chat sends: a fitted line in use
            channel.m_CalibrateParam.m_bCalibrate = true;
            channel.m_CalibrateParam.m_bUseResult = used;
            channel.m_CalibrateParam.m_nCalPower = coef.Length - 1;
            channel.m_CalibrateParam.m_fltCalCoef = coef;
            channel.m_CalibrateParam.m_bEvsaLinJianDingSuccess = verified;
            return channel;
        }

        // Without the screw flag only verified channels get a section: one in use is written with
        // its formula and a tick, one not in use with a cross and no time; an unverified one is left
        // out but counted as uncalibrated in the summary.
        [Fact]
        public void TheCoefficientFileHoldsEachVerifiedChannelsFormula()
        {
            ChannelGroup group = new ChannelGroup();
            HardChannel used = Analog(0, true, true, 0.5f, 2f);
            used.m_CalibrateParam.m_strTime = "2026-12-14 10:00";
            group.AddChannel(used);
            group.AddChannel(Analog(1, true, false, 0f, 1f));
            group.AddChannel(Analog(2, false, true, 1f, 3f));
            GroupChannelManage manage = new GroupChannelManage();
            manage.GetAllChannelGroup().Add(group);

            string file = Path.GetTempFileName();
            try
            {
                manage.SaveCalibrateCoief(file, false);
                IniRead ini = new IniRead(file);
                Assert.Equal("0.5+2x", ini.ReadString("1-1", "y", null));
                Assert.Equal("√", ini.ReadString("1-1", "status", null));
                Assert.Equal("2026-12-14 10:00", ini.ReadString("1-1", "time", null));
                Assert.Equal("0+1x", ini.ReadString("1-2", "y", null));
                Assert.Equal("×", ini.ReadString("1-2", "status", null));
                Assert.Null(ini.ReadString("1-2", "time", null));
                Assert.Null(ini.ReadString("1-3", "y", null));
                // the summary section and its keys are named: all, analog, calibrated, uncalibrated
                string summary = MultiLanguage.GetText(1376);
                Assert.DoesNotContain("[]", File.ReadAllText(file));
                Assert.Equal(new[] { 3, 3, 1, 2 }, new[] { 1377, 1378, 1379, 1380 }.Select(id => ini.ReadInt(summary, MultiLanguage.GetText(id), -1)));

                // the text file heads each channel's formula with a named line
                manage.SaveCalibrateValue(file, false);
                Assert.Matches(@"^\D+1-1$", File.ReadAllLines(file)[0]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
