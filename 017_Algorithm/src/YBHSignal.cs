/*
 * Provides a serial signal whose attribute object holds a data-type index, m_nDataType, that
 * selects which derived quantity the signal stands for. The constructor installs the YBH attribute
 * and header objects, which the typed getters later cast back. The static lookup methods turn
 * stored indices into labels for GetParamValue. Serial reads either ask the parent algorithm to
 * recompute values when GetIsReCalData is true, or read stored data keyed by that same index.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class YBHSignal : SerialSignal
    {
        public YBHSignal()
        {
            // The attribute and header must stay YBHAttri and YBHHeader, because GetYBHAttri and
            // GetYBHHeader cast to those types and would throw InvalidCastException on any other
            // type.
            m_SignalAttri = new YBHAttri();
            m_Header = new YBHHeader();
            m_DataBuffer = new DataBuffer(DataBuffer.TIME_SERIAL_DATA);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_STRAIN_FLOWER;
            // The header copies the type from the attribute, so this line must come after the
            // attribute's type is set, or the two would disagree.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        /// <summary>
        /// Turns a YBHParamType value into localized text through MultiLanguage.GetText with fixed
        /// text ids. Any value outside the five listed cases gives an empty string, not an error.
        /// </summary>
        public static string YBHType(int ybhType)
        {
            string rlt = "";
            int type = ybhType;
            switch (type)
            {
                case (int)YBHParamType.E1:
                    rlt = ObdeVio.MultiLanguage.GetText(5490);
                    break;
                case (int)YBHParamType.E2:
                    rlt = ObdeVio.MultiLanguage.GetText(5491);
                    break;
                case (int)YBHParamType.Q1:
                    rlt = ObdeVio.MultiLanguage.GetText(5492);
                    break;
                case (int)YBHParamType.Q2:
                    rlt = ObdeVio.MultiLanguage.GetText(5493);
                    break;
                case (int)YBHParamType.TMAX:
                    rlt = ObdeVio.MultiLanguage.GetText(5494);
                    break;
                default:
                    rlt = "";
                    break;
            }
            return rlt;
        }

        /// <summary>
        /// Turns an ENDataType index into a fixed label that is not translated. This enum is
        /// separate from YBHParamType, and both are compared only as ints. Unlisted values give an
        /// empty string.
        /// </summary>
        public static string SignalType(int type)
        {
            string rlt = "";
            switch (type)
            {
                case (int)ENDataType.E1:
                    rlt = "E1(εp.max)";
                    break;
                case (int)ENDataType.E2:
                    rlt = "E2(εp.min)";
                    break;
                case (int)ENDataType.Q1:
                    rlt = "Q1(σ.max)";
                    break;
                case (int)ENDataType.Q2:
                    rlt = "Q2(σ.min)";
                    break;
                case (int)ENDataType.TMAX:
                    rlt = "TMax(τ)";
                    break;
                case (int)ENDataType.S1:
                    rlt = "S1";
                    break;
                case (int)ENDataType.S2:
                    rlt = "S2";
                    break;
                case (int)ENDataType.S3:
                    rlt = "S3";
                    break;
                case (int)ENDataType.S4:
                    rlt = "S4";
                    break;
                case (int)ENDataType.THETA:
                    rlt = "Angle";
                    break;
                case (int)ENDataType.DIAGONAL:
                    rlt = "Diagonal(εd)";
                    break;
                case (int)ENDataType.VON:
                    rlt = "σ";
                    break;
                default:
                    rlt = "";
                    break;
            }
            return rlt;
        }

        /// <summary>
        /// Answers named queries about this signal. The Is* names return a bool that compares
        /// m_nDataType with one ENDataType value. For example, when m_nDataType equals
        /// (int)ENDataType.Q1, "IsQ1" gives true and "YBHDataType" gives "Q1(σ.max)". An unknown
        /// name returns false and leaves Value as an empty string.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool bFind = false;
            Value = "";
            switch (strParamName)
            {
                case "IsE1":
                    Value = ((int)ENDataType.E1 == GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "IsE2":
                    Value = ((int)ENDataType.E2 == GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "IsQ1":
                    Value = ((int)ENDataType.Q1 == GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "IsQ2":
                    Value = ((int)ENDataType.Q2 == GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "IsTMax":
                    Value = ((int)ENDataType.TMAX == GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "IsDiagonal":
                    Value = ((int)ENDataType.DIAGONAL == GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "YBHDataType":
                    Value = SignalType(GetYBHAttri().m_nDataType);
                    bFind = true;
                    break;
                case "YBHType":
                    // This reads m_nYBHType from the attribute's parameter block, not m_nDataType,
                    // so it can differ from the data-type label above.
                    Value = YBHType(GetYBHAttri().m_YBHParam.m_nYBHType);
                    bFind = true;
                    break;
                case "YBHDataIndex":
                    Value = GetYBHAttri().m_nDataType;
                    bFind = true;
                    break;
                case "YBHAnalysis":
                    // Returns the parent algorithm object itself, so callers share the same
                    // instance.
                    Value = m_ParentAlgo;
                    bFind = true;
                    break;
                default:
                    break;
            }

            return bFind;
        }

        public YBHAttri GetYBHAttri()
        {
            return (YBHAttri)m_SignalAttri;
        }

        public YBHHeader GetYBHHeader()
        {
            return (YBHHeader)m_Header;
        }

        /// <summary>
        /// The index used for saving is the data-type index itself, so saved data and later reads
        /// keyed by m_nDataType line up.
        /// </summary>
        public int GetSaveDataIndex()
        {
            YBHAttri attri = GetYBHAttri();
            int index = attri.m_nDataType;
            return index;
        }

        #region 获取序列信号数据
        /// <summary>
        /// Double-precision read, with positions, for the quantity picked by m_nDataType.
        /// </summary>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData,
            ref double[] lstXData, bool bNeedX)
        {
            YBHAttri attri = GetYBHAttri();
            if (GetIsReCalData())
            {
                // The out parameter must be assigned on every path, and the recompute path gives
                // no positions, so callers must expect null here. In this branch lstXData is not
                // filled and bNeedX has no effect.
                lstPOS = null;
                return m_ParentAlgo.CalResultByReadFileData(nInstantIndex, iStart, iCount, attri.m_nDataType, ref lstYData);
            }
            return GetSerialDataFromFile(attri.m_nDataType, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }

        /// <summary>
        /// Single-precision form of the read above, with the same recompute-or-stored choice but no
        /// position list.
        /// </summary>
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, 
            ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            YBHAttri attri = GetYBHAttri();
            if (GetIsReCalData())
            {
                return m_ParentAlgo.CalResultByReadFileData(nInstantIndex, iStart, iCount, attri.m_nDataType, ref lstYData);
            }
            return GetSerialDataFromFile(attri.m_nDataType, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }

        /// <summary>
        /// Real-time signals use the base implementation. Other signals read jump data from the
        /// stored origin data for this signal's data-type index.
        /// </summary>
        public override long ReadJumpDataFromFile(int nInstantIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadJumpDataFromFile(nInstantIndex, iStart, iCount, out aData);
            }
            else
            {              
                YBHAttri attri = GetYBHAttri();
                return ReadJumpOriginData(attri.m_nDataType, nInstantIndex, iStart, iCount, out aData);
            }
        }
        #endregion
    }
}
