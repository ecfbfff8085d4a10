/*
 * Declares a serial signal of the fall-filter type that is flagged for data storage and not as
 * inside. Both file-read overrides pass their arguments to the base GetSerialDataFromFile and
 * request the Amplitude column.
 */
using System.Collections.Generic;
using FuntionLib;

namespace Algorithm
{
    public class FallFilterSignal : SerialSignal
    {
        public FallFilterSignal()
        {
            m_SignalAttri.m_SignalType = SignalType.FallFilterSignal;
            // The header copies the type from the attributes, so the attribute type has to be set
            // first.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_IsStoreData = true;
            m_SignalAttri.m_IsInside = false;
        }
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            return GetSerialDataFromFile(DataColumn.Amplitude, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            return GetSerialDataFromFile(DataColumn.Amplitude, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }
    }
}
