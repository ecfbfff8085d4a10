using System.Xml;
using Algorithm;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class FRFAlgParamTests
    {
        [Fact]
        public void SavedParamReadsBackTheSameAndCloneIsIndependent()
        {
            FRFAlgParam param = new FRFAlgParam { m_nTransType = 1, m_nStoreType = 1 };
            param.m_FFTAlgParam.m_nAverageType = AVERAGE_TYPE.AVERAGE_MODE_EXPONENT;
            param.m_FFTAlgParam.m_nOverlap = 50;
            param.m_RefWindowParam.m_nWinType = WIN_TYPE.WIN_TYPE_FORCE;
            param.m_RefWindowParam.m_fltEndWinWidth = 0.25f;

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("FrfAlgParam");
            param.SaveAlgParam(node);
            FRFAlgParam read = new FRFAlgParam();
            read.ReadAlgParam(node);
            Assert.True(read.IsSameParam(param));
            Assert.Equal(AVERAGE_TYPE.AVERAGE_MODE_EXPONENT, read.m_FFTAlgParam.m_nAverageType);

            FRFAlgParam clone = param.Clone();
            clone.m_RefWindowParam.m_nWinType = WIN_TYPE.WIN_TYPE_HANNING;
            Assert.Equal(WIN_TYPE.WIN_TYPE_FORCE, param.m_RefWindowParam.m_nWinType);
            Assert.False(clone.IsSameParam(param));
        }
    }
}
