using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class SignalTests
    {
        [Fact]
        public void InitSignalCopiesSamplingAndModalSettingsFromTheSource()
        {
            Signal source = new Signal();
            source.SetSampleFreq(500f);
            source.SetSampleBlockSize(256);
            source.SetDelayPoints(10, false);
            source.SetMeasureType(3, 4);
            source.SetMeaNodeID(9);

            Signal signal = new Signal();
            Assert.True(signal.InitSignal(source));
            Assert.Equal(500f, signal.GetSampleFreq());
            Assert.Equal(256, signal.GetSampleBlockSize());
            Assert.False(signal.IsPostiveDelay());
            Assert.Equal(4, signal.GetMeterageType());
            // a stored (not real-time) signal keeps the modal parameters in its header
            Assert.Equal(9, signal.GetHeader().m_ModalParam.MeaNodeID);
        }

        [Fact]
        public void SortSignalOrdersByTypeThenChannelOnTheMachine()
        {
            Signal a = new Signal(), b = new Signal();
            a.GetAttri().m_MacChnID = 2;
            b.GetAttri().m_MacChnID = 1;
            Assert.Equal(1, Signal.SortSignal(a, b));
            b.GetAttri().m_MacChnID = 2;
            b.GetAttri().m_MacCellID = 1;
            Assert.Equal(-1, Signal.SortSignal(a, b));
            b.SetSignalType(1);
            Assert.Equal(-1, Signal.SortSignal(a, b));
        }

        [Fact]
        public void StoredSignalReturnsTheModalParametersSetOnIt()
        {
            Signal signal = new Signal();
            signal.SetModalParam(new ModalParam { MeaNodeID = 7, Direction = 2 });
            Assert.Equal(7, signal.GetModalParam().MeaNodeID);
            Assert.Equal(2, signal.GetDirection());
        }
    }
}
