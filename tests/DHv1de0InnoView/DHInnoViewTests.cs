using System.Collections.Generic;
using WelviRex;
using Xunit;

namespace Tests.DHv1de0InnoViewTests
{
    public class DHInnoViewTests
    {
        [Fact]
        public void ChangeVideoCapabilityReportsRateAndFallsBackTo12()
        {
            DHInnoView cam = new DHInnoView("Gate", "cam.local", 3000, "u", "p");
            List<int> rates = new List<int>();
            cam.FPSChanged += rates.Add;
            cam.ChangeVideoCapability(0, 640, 480);
            cam.ChangeVideoCapability(20, 640, 480);
            Assert.Equal(new[] { 12, 20 }, rates);
        }
    }
}
