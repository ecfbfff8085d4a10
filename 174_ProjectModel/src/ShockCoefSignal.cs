/*
 * Represents a shock coefficient as a signal with a single value, the CalResult held in its
 * ShockCoefAttri. It serves that value through the statistics read and parameter lookup paths
 * without storing sample data.
 */
using ObdeVio;

using System.Collections.Generic;
using Algorithm;

namespace ProjectModel
{
    public class ShockCoefSignal : Signal
    {
        public ShockCoefSignal():base()
        {
            m_Header = new SignalHeader();
            m_Header.m_SignalType = ShockCoefDefine.Signal_Type_ShockCoef;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri = new ShockCoefAttri();
            m_SignalAttri.m_SignalType = ShockCoefDefine.Signal_Type_ShockCoef;

            m_SignalAttri.m_IsStoreData = false;//冲击系数是瞬时信号，不存储数据
            m_SignalAttri.m_IsInside = false;
        }

        public ShockCoefAttri GetDumpAttri()
        {
            // The cast holds because the constructor assigns a ShockCoefAttri.
            return (ShockCoefAttri)m_SignalAttri;
        }

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            // The file arguments are ignored, and the result is one point at x = 0 with y =
            // CalResult, so the returned count of 1 matches GetReadStatDataCount.
            lstXData = new float[1];
            lstXData[0] = 0;
            lstYData = new float[1];
            lstYData[0] = GetDumpAttri().CalResult;
            lstzdata = new List<float[]>();
            return lstXData.Length;
        }

        public override bool GetParamValue(string paramName, object param, out object value)
        {
            switch (paramName)
            {
                case "CalResult":
                    value = GetDumpAttri().CalResult; 
                    break;
                default:
                    base.GetParamValue(paramName, param, out value);
                    break;
            }
            // A CalResult lookup yields a boxed float and so returns true, while other names
            // return true only when the base lookup gives a non-null value.
            return value != null;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 1;
        }
    }
}
