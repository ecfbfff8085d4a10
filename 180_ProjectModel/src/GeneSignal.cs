/*
 * Signal that carries one gene result instead of sampled data. The constructor installs a
 * GeneAttri, the gene signal type and a two-slot buffer, and marks the signal as neither inside
 * nor stored. Reads always return the same two points built from the attribute. GetParamValue
 * exposes the three gene values by their XML names.
 */
using System.Collections.Generic;
using Algorithm;

namespace ProjectModel
{
    /// <summary>
    /// 变质基因算法通道
    /// </summary>
    public class GeneSignal : Signal
    {
        public GeneSignal()
        {
            m_SignalAttri = new GeneAttri();
            m_SignalAttri.m_SignalType = SpoilageGeneDefine.Signal_Type_Gene;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = false;

            m_Header = new SignalHeader();
            m_Header.m_SignalType = SpoilageGeneDefine.Signal_Type_Gene;

            m_DataBuffer = new DataBuffer(2);  // 双光标2个数据
        }

        /// <summary>
        /// 获取当前属性
        /// </summary>
        /// <returns></returns>
        public GeneAttri GetGeneAttri()
        {
            return (GeneAttri)m_SignalAttri;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstYData"></param>
        /// <param name="lstXData"></param>
        /// <param name="lstzdata"></param>
        /// <returns></returns>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, 
            long iCount, out float[] lstYData, out float[] lstXData, 
            out List<float[]> lstzdata)
        {
            // Indices and counts are ignored; point 0 is (Freq, 0) and point 1 is (0, CalResult),
            // e.g. Freq 100 and result 0.1 give (100, 0) and (0, 0.1).
            lstXData = new float[2]; // 频率序列
            lstYData = new float[2]; // 参数值
            lstXData[0] = GetGeneAttri().Freq;
            lstYData[0] = 0;
            lstXData[1] = 0;
            lstYData[1] = GetGeneAttri().CalResult;
            lstzdata = new List<float[]>();
            return lstXData.Length;
        }

        /// <summary>
        /// Boxed gene values are never null, so the three known names always return true; other
        /// names return whatever the base class produced.
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            value = null;
            switch (paramName)
            {
                case SpoilageGeneDefine.Xml_CalResult:
                    value = GetGeneAttri().CalResult; break;
                case SpoilageGeneDefine.Xml_Freq:
                    value = GetGeneAttri().Freq; break;
                case SpoilageGeneDefine.Xml_Digits:
                    value = GetGeneAttri().Digits; break;
                default: base.GetParamValue(paramName, param, out value); break;
            }
            return value != null;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // Matches the two points returned by ReadStatDataFromFile.
            return 2;
        }
    }
}
