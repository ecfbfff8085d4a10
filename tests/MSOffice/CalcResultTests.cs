using System.Collections.Generic;
using System.Xml;
using MSOffice;
using Xunit;

namespace Tests.MSOfficeTests
{
    public class CalcResultTests
    {
        static CalcResult WithPoints(params double[] resultAndWuli)
        {
            CalcResult calc = new CalcResult();
            for (int i = 0; i < resultAndWuli.Length; i += 2)
                calc.AddResultData(resultAndWuli[i], 0.5, resultAndWuli[i + 1], "0~10", "OK", 1.5f, 2, 3, 4, 5, 6, 7, "MPa");
            return calc;
        }

        [Fact]
        public void SavedPointsLoadBackWithTheirValues()
        {
            CalcResult calc = WithPoints(1.25, 9.5, 2.5, 8.5);
            calc.m_bCal = true;
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Channel");
            doc.AppendChild(node);
            calc.Save(node);

            CalcResult loaded = WithPoints(0, 0);
            loaded.Load(node);
            Assert.True(loaded.m_bCal);
            Assert.Equal(2, loaded.m_lstResultData.Count);
            ResultData second = loaded.m_lstResultData[1];
            Assert.Equal(2.5, second.m_Result);
            Assert.Equal(8.5, second.m_WuLiValue);
            Assert.Equal(0.5, second.m_DianXueValue);
            Assert.Equal("0~10", second.m_Routine);
            Assert.Equal("MPa", second.PressUnit);
            Assert.Same(loaded, second.Parent);
        }

        [Fact]
        public void LastResultIsTheResultForHeatChannelsAndThePhysicalValueOtherwise()
        {
            CalcResult calc = WithPoints(1, 10, 2, 20);
            Assert.Equal(20, calc.GetLastResult());
            calc.IsHeatResult = true;
            Assert.Equal(2, calc.GetLastResult());
            Assert.Equal(0, new CalcResult().GetLastResult());
        }
    }
}
