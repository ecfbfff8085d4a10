/*
 * Holds a potential setting as text and rebuilds its generator from it whenever the value changes.
 * It uses that generator to overwrite the voltage block, leaving current untouched. The text is
 * what SaveLayOut stores and what LoadLayOut returns for the factory.
 */
using System.Xml;

namespace DrateZa
{
    /// <summary>
    /// 恒电势波形
    /// </summary>
    class Potentiostatic : FakeInfo
    {
        /// <summary>
        /// 节点值：VolValue
        /// </summary>
        private const string Xml_VolValue = "VolValue";

        /// <summary>
        /// Kept as the original text, so SaveLayOut writes back exactly what was given.
        /// </summary>
        private string m_VolValue;
        
        private PotentiostaticAlg m_Alg;

        public Potentiostatic(int experimentIndex, string volValue)
            : base(experimentIndex)
        {
            ChangeVolValue(volValue);
        }

        public override void ChangeValue(object obj)
        {
            ChangeVolValue(obj.ToString());
        }

        private void ChangeVolValue(string volValue)
        {
            this.m_VolValue = volValue;

            m_Alg = PotentiostaticAlgFactroy.CreatePotentiostaticAlg(volValue);
        }

        public override void DealData(long startIndex, int dataCount, float startTime, 
            float[] time, ref float[] lstVol, ref float[] lstCurrent)
        {
            // When m_Alg is null, both arrays are left as they were.
            if (m_Alg == null)
            {
                return;
            }

            //处理电压
            m_Alg.DealData(dataCount, 0, ref lstVol);
        }

        public override FakeType FakeType
        {
            get
            {
                return FakeType.Potentiostatic;
            }
        }

        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);
            ObdeVio.ExtFun.AddChild(element, Xml_VolValue, m_VolValue);
        }

        public static object LoadLayOut(XmlNode node)
        {
            // Defaults to "0". The returned string becomes obj for FakeInfoFactroy, which passes
            // its ToString() text back into the constructor.
            string volValue = "0";
            ObdeVio.ExtFun.GetValue(node, Xml_VolValue, ref volValue);
            return volValue;
        }
    }
}
