/*
 * Output signal of the dump algorithm. It exposes the computed values held in a FreqDumpAttri in
 * two ways: as two statistic points and as named parameters.
 */
using Algorithm;
using System.Collections.Generic;

namespace ProjectModel
{
    public class FreqDumpSignal : Signal
    {       
        public FreqDumpSignal()
        {
            m_SignalAttri = new FreqDumpAttri();
            // The attribute's type code is what FreqDumpAlgorithm.GetDump searches for, so it must
            // stay equal to Signal_Type_Dump.
            m_SignalAttri.m_SignalType = FreqDumpDefine.Signal_Type_Dump;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = false;

            m_Header = new SignalHeader();
            m_Header.m_SignalType = FreqDumpDefine.Signal_Type_Dump;

            m_DataBuffer = new DataBuffer(2);
        }
        public FreqDumpAttri GetDumpAttri()
        {
            // The constructor installs a FreqDumpAttri, and this cast relies on that.
            return (FreqDumpAttri)m_SignalAttri;
        }

        /// <summary>
        /// Ignores the index and range and always returns two points, (Freq, 0) and (0, CalResult),
        /// with an empty Z list.
        /// </summary>
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount,
                                              out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            lstXData = new float[2];
            lstYData = new float[2];
            lstXData[0] = GetDumpAttri().Freq;
            lstYData[0] = 0f;
            lstXData[1] = 0f;
            lstYData[1] = GetDumpAttri().CalResult;
            lstzdata = new List<float[]>();
            return lstXData.Length;
        }

        /// <summary>
        /// Dump parameters are answered here and all others by the base class. The method returns
        /// true only when a value was found.
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            value = null;
            switch (paramName)
            {
                case "CalResult":
                    value = GetDumpAttri().CalResult;
                    break;
                case "Freq":
                    value = GetDumpAttri().Freq;
                    break;
                case "Digits":
                    value = GetDumpAttri().Digits;
                    break;
                default:
                    base.GetParamValue(paramName, param, out value);
                    break;
            }

            return value != null;
        }

        /// <summary>
        /// Matches the two points that ReadStatDataFromFile returns.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 2L;
        }
    }
}
