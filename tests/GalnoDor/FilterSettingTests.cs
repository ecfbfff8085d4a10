using Algorithm;
using GalnoDor;
using ObdeVio;
using Xunit;

namespace Tests.GalnoDorTests
{
    public class FilterSettingTests
    {
        private static Signal NewSignal(int signalType, int machineId)
        {
            Signal signal = new Signal();
            signal.SetSignalType(signalType);
            signal.GetAttri().m_MachineID = machineId;
            return signal;
        }

        [Fact]
        public void MachineFilter_KeepsTheChosenUnitsAnalysisTimeSignalsOnly()
        {
            FilterSetting setting = new FilterSetting();
            setting.IsUserFilter = true;
            setting.SetParam(string.Format(MultiLanguage.GetText(1109), 2));

            Assert.True(setting.IsFeach(NewSignal(SIGNAL_TYPE.SIGNAL_TYPE_TIME, 1), true));
            Assert.False(setting.IsFeach(NewSignal(SIGNAL_TYPE.SIGNAL_TYPE_TIME, 0), true));
            Assert.False(setting.IsFeach(NewSignal(SIGNAL_TYPE.SIGNAL_TYPE_TIME, 1), false));
        }

        [Fact]
        public void FilterOff_PassesEverySignal_AndRosetteFilterRejectsOtherKinds()
        {
            FilterSetting setting = new FilterSetting();
            Assert.True(setting.IsFeach(NewSignal(SIGNAL_TYPE.SIGNAL_TYPE_FFT, 5), false));

            setting.IsUserFilter = true;
            setting.ChangeFilterType(FilterType.YBHType);
            Assert.Equal(FilterType.YBHType, setting.FilterType);
            Assert.False(setting.IsFeach(NewSignal(SIGNAL_TYPE.SIGNAL_TYPE_TIME, 0), true));
        }
    }
}
