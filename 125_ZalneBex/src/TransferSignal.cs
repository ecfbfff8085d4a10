/*
 * Wraps a stored transfer function as a signal, using the same transfer attribute and header
 * objects as the amplitude and coherence signals, and also answers modal parameter queries by
 * name. Reads of saved data fetch blocks from the data operator and fill the matching X values,
 * while real-time reads go to the base class. It passes 2 where those other signals pass 1 to
 * ReadBlockData, and 1 where they pass 0 to SetBlockBufferSize.
 */
using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 传递函数
    /// </summary>
    public class TransferSignal : Signal
    {
        /// <summary>
        /// 传递函数信号类
        /// </summary>
        public TransferSignal()
        {
            // The header type is set before the attributes copy it, so both report the same signal
            // type. The transfer types are needed for the as-casts in the getters to succeed.
            m_Header = new TransferHeader();
            m_SignalAttri = new TransferAttri();
            m_Header.m_SignalType = 26;
            m_SignalAttri.m_SignalType = m_Header.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;//不是中间数据，可以存储数据
            m_SignalAttri.m_IsStoreData = true;
        }

        /// <summary>
        /// 获取传递函数属性
        /// </summary>
        /// <returns></returns>
        public TransferAttri GetTransferAttri()
        {
            return m_SignalAttri as TransferAttri;
        }

        /// <summary>
        /// 获取传递函数的文件头信息
        /// </summary>
        /// <returns></returns>
        public TransferHeader GetTransferHeader()
        {
            return m_Header as TransferHeader;
        }

        public override int GetDataIndex()
        {
            return GetTransferAttri().m_nDataIndex;
        }

        public override int GetMaxScreenSize()
        {
            // For a block size of 2048: 2048 / 2.56 = 800, plus 1 gives 801.
            return (int)(m_SignalAttri.m_AnalysisBlockSize / 2.56f) + 1;
        }

        public override int GetOverlap()
        {
            TransferAttri tAttri = GetTransferAttri();
            // Store type 0 reports the FFT overlap setting; any other store type reports 0.
            if (tAttri.m_FRFAlgParam.m_nStoreType == 0)
                return tAttri.m_FRFAlgParam.m_FFTAlgParam.m_nOverlap;
            else
                return 0;
        }

        public override string GetXUnit()
        {
            return "Hz";
        }


        /// <summary>
        /// 初始化内存的大小
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            string FFTBufferCount = m_Query.GetDataValue("FRFBufferCount");
            int nSize = 0;
            if (!string.IsNullOrEmpty(FFTBufferCount))
            {
                int.TryParse(FFTBufferCount, out nSize);
            }

            // Values below 2 become 2, including the 0 left by a missing or unparsable setting.
            if (nSize < 2)
                nSize = 2;

            m_DataBuffer.SetBlockBufferSize(nSize, 1);
        }

        /// <summary>
        /// 获取振型评估时的振型参数
        /// </summary>
        /// <param name="strParamName"></param>
        /// <param name="param"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool isFound = false;
            // Reference names read from the transfer attributes' reference modal info, and
            // response names read from the base attributes' modal parameters. Any other name is
            // passed to the base implementation, which then decides both Value and the result.
            switch (strParamName)
            {
                case "RefModalParam":
                    Value = GetTransferAttri().m_RefModalInfo;
                    isFound = true;
                    break;
                case "RefMeasureNodeID":
                    Value = GetTransferAttri().m_RefModalInfo.MeaNodeID;
                    isFound = true;
                    break;
                case "RespondNodeID":
                    Value = GetAttri().m_ModalParam.MeaNodeID;
                    isFound = true;
                    break;
                case "RefNodeDirection":
                    Value = GetTransferAttri().m_RefModalInfo.Direction;
                    isFound = true;
                    break;
                case "ResNodeDirection":
                    Value = GetAttri().m_ModalParam.Direction;
                    isFound = true;
                    break;
                default:
                    isFound = base.GetParamValue(strParamName, param, out Value);
                    break;
            }
            return isFound;
        }

        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData,
            ref float[] lstXData)
        {

            //若是在线数据，直接读取
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);

            // nCount becomes the number of points read, and X values are then computed for that
            // same range starting at iStart.
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 2);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }


        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            return AlgoUtil.CalXData(m_SignalAttri, iStart, nCount, ref lstXData);
        }




    }
}
