extern alias WaterPressChat;
using System.Xml;
using Xunit;
using WaterPressModel = WaterPressChat::ViewControl.WaterPressModel;

namespace Tests.WaterPressChatTests
{
    public class WaterPressModelTests
    {
        [Fact]
        public void SavedLayout_IsReadBackWithItsPressureStages()
        {
            WaterPressModel model = new WaterPressModel();
            model.Name = "Pump A";
            model.AlarmValue = 12.5f;
            model.Zhushui2 = false;
            model.GetGongkuang()[2].Pressure = 3.5f;
            model.GetGongkuang()[2].Time = 40f;

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("WaterPress");
            doc.AppendChild(root);
            model.SaveLayOut(root);

            WaterPressModel loaded = new WaterPressModel();
            loaded.LoadLayOut(root);
            Assert.Equal("Pump A", loaded.Name);
            Assert.Equal(12.5f, loaded.AlarmValue);
            Assert.False(loaded.Zhushui2);
            Assert.True(loaded.Zhushui1);
            Assert.Equal(3.5f, loaded.GetGongkuang()[2].Pressure);
            Assert.Equal(40f, loaded.GetGongkuang()[2].Time);
            Assert.Equal(3, loaded.GetGongkuang()[2].Index);
        }
    }
}
