extern alias AnalysisTTR;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using Xunit;
using TTRAlgorithm = AnalysisTTR::Algorithm.TTRAlgorithm;
using TTRSignalDeal = AnalysisTTR::Algorithm.TTRSignalDeal;

namespace Tests.AnalysisTTRTests
{
    public class TTRAlgorithmTests
    {
        static Signal Sig(string serial, int type)
        {
            Signal s = new Signal();
            s.SetSerialNumber(serial);
            s.SetSignalType(type);
            return s;
        }

        [Fact]
        public void PairingReloadsSourceKeysAndRelinksTheTransferSignalBySerialAndType()
        {
            Signal trans = Sig("T1", 5);
            float[] data = { 1f, 2f };
            TTRSignalDeal deal = new TTRSignalDeal { ID = 4, m_SourceSignal = Sig("S1", 3), m_TransSignal = trans };
            XmlElement node = new XmlDocument().CreateElement(TTRSignalDeal.XML_TTRSIGNALDEAL);
            deal.SaveAlgParam(node);

            TTRSignalDeal loaded = new TTRSignalDeal();
            loaded.LoadAlgParam(node, new Dictionary<Signal, float[]> { { Sig("T1", 6), new float[1] }, { trans, data } });
            Assert.Equal(4, loaded.ID);
            Assert.Equal("S1", loaded.m_SourceSignalSerial);
            Assert.Equal(3, loaded.m_SourceSignalType);
            Assert.Same(trans, loaded.m_TransSignal);
            Assert.Same(data, loaded.m_TransDatas);
        }

        [Fact]
        public void OnlyTheSummedSignalTypeIsCreated()
        {
            TTRAlgorithm alg = new TTRAlgorithm();
            Assert.Equal(203, alg.CreateSignal(203).GetSignalType());
            Assert.Null(alg.CreateSignal(12));
        }
    }
}
