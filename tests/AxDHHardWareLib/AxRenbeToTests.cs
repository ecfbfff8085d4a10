using AxDHHardWareLib;
using Xunit;

namespace Tests.AxDHHardWareLibTests
{
    public class AxRenbeToTests
    {
        [Fact]
        public void DeviceCallbacksReachSubscribersWithControlAsSender()
        {
            var control = new AxRenbeTo();
            object sender = null;
            _IRenbeToEvents_SampleDataChange64Event sample = null;
            _IRenbeToEvents_StatusChangeEvent status = null;
            control.SampleDataChange64 += (s, e) => { sender = s; sample = e; };
            control.StatusChange += (s, e) => status = e;
            var sink = new AxRenbeToEventMulticaster(control);

            sink.SampleDataChange64(5000000000L, "", 1, 2, 3, 4, 5, 6000000000L, 7, 8, 9, 10L);
            sink.StatusChange(3, "<x/>");

            Assert.Same(control, sender);
            Assert.Equal(5000000000L, sample.sampleTime);
            Assert.Equal(6000000000L, sample.nTotalDataCount);
            Assert.Equal(10L, sample.varSampleData);
            Assert.Equal(3, status.iD);
            Assert.Equal("<x/>", status.strXMLInfo);
        }
    }
}
