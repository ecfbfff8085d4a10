extern alias ShearWaveSingleChat;
using System.Xml;
using Xunit;
using ShearWaveSingleModel = ShearWaveSingleChat::ViewControl.ShearWaveSingleModel;

namespace Tests.ShearWaveSingleChatTests
{
    public class ShearWaveSingleModelTests
    {
        [Fact]
        public void Layout_KeepsTriggerDepthAndCursorSpans()
        {
            ShearWaveSingleModel saved = new ShearWaveSingleModel();
            saved.m_nTrigValue = 7;
            saved.m_fltDelayTime = 0.25f;
            saved.m_nDepth = 30;
            saved.m_TrigPos = 123456789012L;
            saved.m_nStartPos2 = 40;
            saved.m_nDs2 = 15;
            saved.m_fltSampleFreq = 51200f;
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement(ShearWaveSingleModel.XML_SHEARWAVESINGLEMODEL);
            doc.AppendChild(node);
            saved.SaveLayOut(node);

            ShearWaveSingleModel loaded = new ShearWaveSingleModel();
            loaded.LoadLayOut(node);
            Assert.Equal(7, loaded.m_nTrigValue);
            Assert.Equal(0.25f, loaded.m_fltDelayTime);
            Assert.Equal(30, loaded.m_nDepth);
            Assert.Equal(123456789012L, loaded.m_TrigPos);
            Assert.Equal(40, loaded.m_nStartPos2);
            Assert.Equal(15, loaded.m_nDs2);
            Assert.Equal(51200f, loaded.m_fltSampleFreq);
            // Fields not changed keep the constructor defaults through the round trip.
            Assert.Equal(0.6f, loaded.m_fltSampleTime);
        }
    }
}
