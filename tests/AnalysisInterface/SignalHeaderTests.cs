using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class SignalHeaderTests
    {
        [Fact]
        public void HeaderFollowsAttributesAndSurvivesTheFileBytes()
        {
            Signal signal = new Signal();
            signal.SetSampleFreq(2000f);
            signal.SetUnit("mm");
            signal.SetModalRef(true);
            SignalHeader header = signal.GetHeader();
            SignalAttri attri = signal.GetAttri();

            header.UpdateHeader(attri);
            Assert.True(header.IsSameParam(attri));
            attri.m_SampleBlockSize = 512;
            Assert.False(header.IsHeaderSampleParamIsSame(attri));
            Assert.True(signal.ChangeHeaderAttriSameParam() == false && header.IsSameParam(attri));

            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(header);
            SignalHeader read = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, typeof(SignalHeader));
            Assert.Equal(2000f, read.m_SampleFrequency);
            Assert.Equal("mm", read.m_EngUnit);
            Assert.Equal(512, read.m_SampleBlockSize);
            Assert.True(read.m_ModalParam.IsRef);
        }
    }
}
