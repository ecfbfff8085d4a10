extern alias WeaponChat;
using System.Linq;
using Xunit;
using CalResult = WeaponChat::ViewControl.CalResult;

namespace Tests.WeaponChatTests
{
    public class CalResultTests
    {
        static double[] Constant(int n, double v) => Enumerable.Repeat(v, n).ToArray();

        [Fact]
        public void ElectricEnergy_IsPowerIntegratedOverTheBlocksRead()
        {
            // CalData reads voltage and current block by block at the voltage's sample rate
            var r = new CalResult();
            r.ResetIntegral(1000);
            r.Integral(Constant(501, 10), Constant(501, 2), true);
            r.Integral(Constant(500, 10), Constant(500, 2), true);
            // 20 W over the 1000 sample steps of 1 ms
            Assert.Equal(20f, r.m_fltE1, 3);
            Assert.Equal(0f, r.m_fltE2);

            // E2 is integrated afresh after ResetIntegral, not on top of E1
            r.ResetIntegral(1000);
            r.Integral(Constant(101, 10), Constant(101, 2), false);
            Assert.Equal(2f, r.m_fltE2, 3);
            Assert.Equal(20f, r.m_fltE1, 3);
        }
    }
}
