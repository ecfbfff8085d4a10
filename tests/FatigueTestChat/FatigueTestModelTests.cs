extern alias FatigueTestChat;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using FatigueTestChat::ViewControl;
using Xunit;

namespace Tests.FatigueTestChatTests
{
    public class FatigueTestModelTests
    {
        static Signal Channel(int macChn, int measureType, int meterageType)
        {
            Signal signal = new Signal();
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.SetMacAndChnID(1, macChn, 1, macChn, 0);
            signal.SetMeasureType(measureType, meterageType);
            return signal;
        }

        static XmlNode Saved(WpfParam param)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("WpfStrainParam");
            doc.AppendChild(element);
            param.SaveLayOut(element);
            return element;
        }

        [Fact]
        public void StrainPointBoundByItsSavedIds_LeavesTheOtherStrainGaugesFree()
        {
            // strain gauge channels (measure type 2) measuring strain (quantity 6), and a voltage channel
            Signal gauge1 = Channel(1, 2, 6);
            Signal gauge2 = Channel(2, 2, 6);
            Signal voltage = Channel(3, 1, 10);
            FatigueTestModel model = new FatigueTestModel();
            model.m_lstSignal.AddRange(new[] { gauge1, gauge2, voltage });

            WpfParam saved = new WpfParam { GroupId = 3, PositionExplain = "web" };
            saved.LoadSignal = new WpfSignal(gauge2);
            WpfParam point = new WpfParam();
            point.LoadLayOut(Saved(saved), model.m_lstSignal);
            model.ResetWpfStrainParam(new List<WpfParam> { point });

            Assert.Same(gauge2, point.LoadSignal.Signal);
            Assert.Equal(3, point.GroupId);
            List<WpfSignal> left = model.GetAllLeftStrainSignal();
            Assert.Single(left);
            Assert.Same(gauge1, left[0].Signal);
        }

        [Fact]
        public void PointSavedWithoutASignal_LoadsUnbound()
        {
            FatigueTestModel model = new FatigueTestModel();
            model.m_lstSignal.Add(Channel(1, 2, 6));

            WpfParam point = new WpfParam();
            point.LoadLayOut(Saved(new WpfParam { GroupId = 1, PositionExplain = "flange" }), model.m_lstSignal);

            Assert.False(point.IsValid());
            Assert.Equal("flange", point.PositionExplain);
        }
    }
}
