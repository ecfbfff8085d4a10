/*
 * Virtual channel signal whose attributes are a VirchnAttri, marked as stored and not internal.
 * Both read methods hand the range to the parent algorithm for recalculation when GetIsReCalData
 * is true. Otherwise they read from file at the position given by the attribute's data index.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class VirChnSignal : SerialSignal
    {
        public VirChnSignal()
        {
            m_SignalAttri = new VirchnAttri();
            m_SignalAttri.m_SignalType = SIGNALTYPE.SIGNALTYPE_VIRCHN;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public VirchnAttri GetVirchnAttri()
        {
            // The cast throws if m_SignalAttri has been replaced by an attribute of another class.
            return (VirchnAttri)m_SignalAttri;
        }

        public override int GetDataIndex()
        {
            return GetVirchnAttri().m_DataIndex;
        }

        public void SetDataIndex(int dataType)
        {
            GetVirchnAttri().m_DataIndex = dataType;
        }
        
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS,
            ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            if (GetIsReCalData())
            {
                // The recalculation path has no positions, so lstPOS is set to null to satisfy the
                // out parameter.
                lstPOS = null;
                return m_ParentAlgo.CalResultByReadFileData(nInstantIndex, iStart, iCount, null, ref lstYData);
            }
            VirchnAttri virChnAttri = GetVirchnAttri();
            // m_DataIndex selects which stored data the base read returns.
            long lnResult = base.GetSerialDataFromFile(virChnAttri.m_DataIndex, nInstantIndex, iStart, iCount, out lstPOS,
                                                    ref lstYData, ref lstXData, bNeedX);
            return lnResult;
        }
        
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount,
          ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            if (GetIsReCalData())
            {
                return m_ParentAlgo.CalResultByReadFileData(nInstantIndex, iStart, iCount, null, ref lstYData);
            }
            VirchnAttri virChnAttri = GetVirchnAttri();
            long lnResult = base.GetSerialDataFromFile(virChnAttri.m_DataIndex, nInstantIndex, iStart, iCount,
                                                    ref lstYData, ref lstXData, bNeedX);

            return lnResult;
        }

    }
}
