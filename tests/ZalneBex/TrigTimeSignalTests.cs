using Algorithm;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class TrigTimeSignalTests
    {
        [Fact]
        public void WindowChangesReachTheAttributeAndRaiseWindowChanged()
        {
            TrigTimeSignal signal = new TrigTimeSignal();
            Signal changed = null;
            signal.WindowChanged += (s, e) => changed = e.datachangesignal;

            signal.SetWindowWidth(0.1f, 0.6f);
            Assert.Same(signal, changed);
            Assert.Equal(0.6f, signal.GetTrigTimeAttri().m_WindowParam.m_fltEndWinWidth);

            changed = null;
            signal.SetWindowType(WIN_TYPE.WIN_TYPE_EXPONENT);
            Assert.Same(signal, changed);
            Assert.Equal(WIN_TYPE.WIN_TYPE_EXPONENT, signal.GetTrigTimeAttri().m_WindowParam.m_nWinType);
        }

        [Fact]
        public void OverlapAppliesOnlyToTimeWindowStorage()
        {
            TrigTimeSignal signal = new TrigTimeSignal();
            signal.GetTrigTimeAttri().m_nOverlap = 50;
            Assert.Equal(50, signal.GetOverlap());
            signal.GetTrigTimeAttri().m_nStoreType = (int)STORE_TYPE.N_CIRCULAR_BUFFER;
            Assert.Equal(0, signal.GetOverlap());
        }
    }
}
