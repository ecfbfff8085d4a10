/*
 * Serves a signal whose value is a single stored frequency rather than recorded samples, unless
 * its attribute is flagged real-time, in which case reads go to the base class. Construction
 * installs a SaoFreqAttri as the attribute and copies its signal type into the header. The
 * non-real-time reads return one point at x 0 whose y is that frequency, and the extended read
 * wraps this result in a one-entry position list.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class SweptFreqSignal : Signal
    {
        public SweptFreqSignal()
            : base()
        {
            // GetSaoFreqAttri casts m_SignalAttri to SaoFreqAttri, which holds for the attribute
            // assigned here.
            m_SignalAttri = new SaoFreqAttri();
            m_SignalAttri.m_IsStoreData = false;
            m_SignalAttri.m_SignalType = EM_SignalType.SAOFREQ;
            // This runs after the attribute type is set, so the header and the attribute both read
            // SAOFREQ.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;

            m_DataBuffer = new DataBuffer(2);
        }

        public override void InitMemoryBufferCount()
        {
            int nDataSetCount = 1;

            m_DataBuffer.SetStatBufferSize(nDataSetCount);
        }

        public SaoFreqAttri GetSaoFreqAttri()
        {
            return (SaoFreqAttri)m_SignalAttri;
        }
        
        public override int GetMaxScreenSize()
        {
            return 1;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public override long ReadStatDataFromFile(int nIntantIndex, long iStart, long iCount, out float[] pfltData, out float[] pXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nIntantIndex, iStart, iCount, out pfltData, out pXData, out lstzdata);
            }

            // Not real-time: the result is always one point, and iStart and iCount are not used.
            pfltData = new float[1];
            pXData = new float[1];
            lstzdata = new List<float[]>();

            pXData[0] = 0;
            pfltData[0] = GetSaoFreqAttri().m_fltFreqValue;

            return 1;
        }

        /// <summary>
        /// This matches the single point that the non-real-time reads return.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            return 1;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<Algorithm.DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();

            lstPos = new List<DATAPOS>();

            DATAPOS dp = new DATAPOS();
            dp.nTotalDataPos = iStart;
            dp.nPerDataCount = 1;
            lstPos.Add(dp);

            // With no data operator, the position list is replaced by an empty one and 0 is
            // returned, leaving the data lists empty.
            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }

            float[] pfltData;
            float[] pXData;
            List<float[]> lstData;

            // The z list from this call is dropped, so lstZData stays empty.
            ReadStatDataFromFile(nInstantIndex, iStart, iCount, out pfltData, out pXData, out lstData);

            lstXData.Add(pXData);
            lstYData.Add(pfltData);

            return 1;
        }
    }
}
