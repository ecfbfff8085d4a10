using MilaRix;
using PelviFen;
using Xunit;

namespace Tests.ModalIDMeasure
{
    public class NyquistFDTests
    {
        // ModalFDView sets StartFreq to the first line of the band, 0 Hz when the band starts at the first line
        [Fact]
        public void CalData_BandFromZeroHertz_FindsTheModesOfTheResponse()
        {
            NyquistFD nyquist = new NyquistFD { ResourceData = PeakFDTests.Resource(2001) };

            DestinationData result = nyquist.CalData();

            Assert.Equal(50.0, result.Freq[0], 1);
            Assert.Equal(120.0, result.Freq[1], 1);
        }
    }
}
