/*
 * Defines two signal kinds, codes 805 and 806, that share a StockWaveAttri attribute set marked
 * real-time, not inside and not stored, and both start with status 0. Each exposes the same five
 * stock-wave parameters by name, passes other names to the base Signal, and reports its analysis
 * block size as the maximum screen size. Only the move signal overrides statistics reading, where
 * it turns a sample range into an x-axis window before querying its buffer.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class StockSourceSignal : Signal
    {
        public StockSourceSignal()
        {
            // This must stay a StockWaveAttri, because GetStockWaveAttri casts m_SignalAttri to
            // that type and any other type would throw InvalidCastException.
            m_SignalAttri = new StockWaveAttri();
            m_SignalAttri.m_SignalType = 805;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsRealTime = true;
            m_SignalAttri.m_IsStoreData = false;

            this.SetSignalStatus(0);
            m_Header = new SignalHeader();
            // The header type code mirrors m_SignalAttri.m_SignalType, so the two must change
            // together.
            m_Header.m_SignalType = 805;
            m_DataBuffer = new DataBuffer(2);
        }

        public StockWaveAttri GetStockWaveAttri()
        {
            return (StockWaveAttri)m_SignalAttri;
        }

        public override int GetMaxScreenSize()
        {
            return m_SignalAttri.m_AnalysisBlockSize;
        }

        public override bool GetParamValue(string strParamName,
            object param, out object Value)
        {
            // Names match ordinally and case-sensitively; any name not listed, including one
            // spelled differently, goes to the base lookup, which must assign Value.
            switch (strParamName)
            {
                case "StockWaveType":
                    Value = GetStockWaveAttri().stockWaveParam.StockWaveType;
                    break;
                case "Acceleration":
                    Value = GetStockWaveAttri().stockWaveParam.Acceleration;
                    break;
                case "UpOffset":
                    Value = GetStockWaveAttri().stockWaveParam.UpOffset;
                    break;
                case "DownOffset":
                    Value = GetStockWaveAttri().stockWaveParam.DownOffset;
                    break;
                case "PluaseWidth":
                    Value = GetStockWaveAttri().stockWaveParam.PluaseWidth;
                    break;
                default:
                    base.GetParamValue(strParamName, param, out Value);
                    break;
            }
            // Reports success only when a non-null value was found, whether it came from the
            // switch or from the base lookup.
            return Value != null;
        }
    }

    public class StockMoveSignal : Signal
    {
        public StockMoveSignal()
        {
            m_SignalAttri = new StockWaveAttri();
            m_SignalAttri.m_SignalType = 806;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsRealTime = true;
            m_SignalAttri.m_IsStoreData = false;

            this.SetSignalStatus(0);
            m_Header = new SignalHeader();
            m_Header.m_SignalType = 806;
            m_DataBuffer = new DataBuffer(1);
        }

        public StockWaveAttri GetStockWaveAttri()
        {
            return (StockWaveAttri)m_SignalAttri;
        }

        public override int GetMaxScreenSize()
        {
            return m_SignalAttri.m_AnalysisBlockSize;
        }

        public override bool GetParamValue(string strParamName,
            object param, out object Value)
        {
            switch (strParamName)
            {
                case "StockWaveType":
                    Value = GetStockWaveAttri().stockWaveParam.StockWaveType;
                    break;
                case "Acceleration":
                    Value = GetStockWaveAttri().stockWaveParam.Acceleration;
                    break;
                case "UpOffset":
                    Value = GetStockWaveAttri().stockWaveParam.UpOffset;
                    break;
                case "DownOffset":
                    Value = GetStockWaveAttri().stockWaveParam.DownOffset;
                    break;
                case "PluaseWidth":
                    Value = GetStockWaveAttri().stockWaveParam.PluaseWidth;
                    break;
                default:
                    base.GetParamValue(strParamName, param, out Value);
                    break;
            }
            return Value != null;
        }

        /// <summary>
        /// Returns statistics for a sample range of instant nInstantIndex, or returns 0 with empty
        /// outputs when the buffer holds no statistics series.
        /// </summary>
        public override long ReadStatDataFromFile(int nInstantIndex,
            long iStart, long iCount, out float[] lstYData,
            out float[] lstXData, out List<float[]> lstzdata)
        {
            // Out parameters must be assigned on every path, so this early exit creates empty
            // arrays and an empty list.
            if (null == m_DataBuffer || !m_DataBuffer.IsExistData() || !m_DataBuffer.IsStatSerial())
            {
                lstYData = new float[0];
                lstXData = new float[0];
                lstzdata = new List<float[]>();
                return 0;
            }

            // Holds the sample period, the reciprocal of the sample rate. At 1000 Hz, iStart 500
            // and iCount 1000 give an x window from 0.5 to 1.5. A zero rate yields infinity in
            // double arithmetic rather than an exception.
            double dblFs = 1 / GetSampleFreq();
            float fltStartX = (float)(iStart * dblFs);
            float fltEndX = (float)((iStart + iCount) * dblFs);

            lstYData = new float[0];
            lstXData = new float[0];
            lstzdata=new List<float[]>();
            // The buffer is queried with the x window, not the sample indices, and its count is
            // returned unchanged.
            int nNum = m_DataBuffer.GetStatData(nInstantIndex, 
                fltStartX,  fltEndX, out lstYData, out lstXData,out lstzdata);
            return nNum;
        }
    }
}
