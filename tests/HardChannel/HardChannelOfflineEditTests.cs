using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    //离线(数据文件)通道设置窗口对硬件通道的修改
    public class HardChannelOfflineEditTests
    {
        [Fact]
        public void ModifyParamStoresNameDetailAndSensitivityThenRecalculates()
        {
            HardChannel channel = new HardChannel();
            channel.m_fltADtoMVCoef = 0.5f;
            Assert.True(channel.ModifyParam(ParamShowDefine.SHOW_CHN_NAME, "Acc1", true));
            Assert.True(channel.ModifyParam(ParamShowDefine.SHOW_CHN_DETAIL, null, true));
            Assert.True(channel.ModifyParam(ParamShowDefine.SHOW_CHANNEL_SENSECOEF, "2", true));
            Assert.Equal("Acc1", channel.m_cMeaName);
            Assert.Equal("", channel.GetDetail());
            Assert.Equal(0.25f, channel.m_fltADtoEUCoef);
            Assert.False(channel.ModifyParam(9999, "1", true));

            //灵敏度为0时不换算
            channel.m_fltTransFactor = 0;
            channel.CalcChannelCoiefs();
            Assert.Equal(0.5f, channel.m_fltADtoEUCoef);
        }

        [Fact]
        public void IntegralUnitSetsUnitAndCoiefOnlyWhenIntegrating()
        {
            HardChannel channel = new HardChannel();
            channel.SetEngiUnit("m/s^2");
            channel.ModifyIntegralUnit("mm/s", 2f);
            Assert.Equal("m/s^2", channel.GetUnit());
            Assert.Equal(1f, channel.m_fltIntegralUnitCoief);

            channel.m_AmplifierInfo.m_nIntegralType = 1;
            channel.ModifyIntegralUnit("m/s", 2f);
            Assert.Equal("m/s", channel.GetUnit());
            Assert.Equal(0.002f, channel.m_fltIntegralUnitCoief, 6);

            channel.m_AmplifierInfo.m_nIntegralType = 2;
            channel.ModifyEngiUnit("μm", 2f);
            Assert.Equal(2f, channel.m_fltIntegralUnitCoief, 6);
        }

        [Fact]
        public void DetailGoesToHardChannelOnlyForOneSignal()
        {
            Assert.False(HardChannel.IsNeedSetDetailToHardChannel(null));
            HardChannel channel = new HardChannel();
            Assert.True(HardChannel.IsNeedSetDetailToHardChannel(channel));
            SignalBaseParam param = new SignalBaseParam();
            param.m_ChnParams = new SignalBaseParam[] { new SignalBaseParam(), new SignalBaseParam() };
            channel.m_MeasureInfo = param;
            Assert.False(HardChannel.IsNeedSetDetailToHardChannel(channel));
        }
    }
}
