/*
 * Stored data for this signal is read only at listed block positions. GetPos filters those
 * positions to a requested range, and GetXData turns each one into a time by dividing it by the
 * sample frequency. The Y values are read through AlgoUtil, starting at the first selected block.
 * When the realtime flag is set, the reads go to the base class instead. SetPosOperator supplies
 * the source that refreshes the position list on every GetPos call. Without it, the list keeps
 * whatever it already holds, which is empty after construction.
 */
namespace Algorithm
{
    internal class SimulateSpeedSignal : Signal
    {
        public SimulateSpeedSignal()
        {
            this.m_SignalAttri.m_SignalType = 18;
            // The header's signal type is copied from the attribute so that the two always agree.
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_DataBuffer = new DataBuffer(2);
            this.m_SignalAttri.m_IsInside = false;
            this.m_SignalAttri.m_IsStoreData = true;
            this.m_lstPos = new System.Collections.Generic.List<BLOCK_POS>();
        }
        public void SetPosOperator(SourceDataOperator oper)
        {
            this.m_PosOperator = oper;
        }
        //
        // 摘要:
        //     从磁盘读取平稳数据（时域）
        //
        // 参数:
        //   nInstantIndex:
        //     第几个汇点（从0基开始）
        //
        //   iStart:
        //     开始位置索引（从列的起始结算）
        //
        //   iCount:
        //     数据长度（传0可以查询总长度）
        //
        //   lstYData:
        //     返回数据
        //
        //   lstXData:
        //     X轴数据
        //
        //   lstzdata:
        //     z轴数据（切片）
        //
        // 返回结果:
        //     返回总数据条数
        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out System.Collections.Generic.List<float[]> lstzdata)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            // The X values come from the filtered positions alone. They do not depend on whether
            // the Y read succeeds.
            System.Collections.Generic.List<BLOCK_POS> lstPos = this.GetPos(iStart, iCount);
            lstXData = this.GetXData(lstPos);
            lstYData = null;
            if (lstPos.Count > 0)
            {
                BLOCK_POS item = lstPos[0];
                // It reads as many values as there are selected blocks, starting at the real index
                // of the first selected block.
                ZalneBex.AlgoUtil.ReadStatDataFromFile(this.m_DataOperator, 0, item.m_RealIndex, lstPos.Count, out lstYData, out lstzdata);
            }
            // This runs when no block was in range or when the read returned null, so callers
            // never get a null Y array.
            if (lstYData == null)
            {
                lstYData = new float[0];
            }
            // The slice output is always replaced with an empty list, so any slices from the read
            // are dropped.
            lstzdata = new System.Collections.Generic.List<float[]>();
            // The count is returned only when X and Y line up. For example, 5 positions but 4
            // values read gives 0.
            if (lstXData.Length == lstYData.Length)
            {
                return lstXData.Length;
            }
            return 0L;
        }
        //
        // 摘要:
        //     从磁盘读取平稳数据（时域）
        //
        // 参数:
        //   nInstantIndex:
        //     第几个汇点（从0基开始）
        //
        //   iStart:
        //     开始位置索引（从列的起始结算）
        //
        //   iCount:
        //     数据长度（传0可以查询总长度）
        //
        //   lstPos:
        //     数据空间位置
        //
        //   lstYData:
        //     返回Y数据
        //
        //   lstXData:
        //     返回X数据
        //
        //   lstZData:
        //     z轴数据（切片）
        //
        // 返回结果:
        //     返回数据的总条数
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out System.Collections.Generic.List<DATAPOS> lstPos, out System.Collections.Generic.List<float[]> lstYData, out System.Collections.Generic.List<float[]> lstXData, out System.Collections.Generic.List<System.Collections.Generic.List<float[]>> lstZData)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            // This class's position-based ReadStatDataFromFile is wrapped as the handler, so the
            // extended read in AlgoUtil goes through the filtering above.
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler needReadInv = new ZalneBex.AlgoUtil.ReadStatDataFromFileHandler(this.ReadStatDataFromFile);
            iCount = ZalneBex.AlgoUtil.ReadStatDataFromFileEx(needReadInv, this.m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            return iCount;
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // The result equals the number of positions in the half-open range [start, start +
            // count).
            System.Collections.Generic.List<BLOCK_POS> lstPos = this.GetPos(start, count);
            return lstPos.Count;
        }
        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            System.Collections.Generic.List<BLOCK_POS> lstPos = this.GetPos(iStart, nCount);
            lstXData = this.GetXData(lstPos);
            return lstXData.Length;
        }
        private float[] GetXData(System.Collections.Generic.List<BLOCK_POS> lstPos)
        {
            float[] lstXData = new float[lstPos.Count];
            float sampleFreq = base.GetSampleFreq();
            for (int i = 0; i < lstPos.Count; i++)
            {
                BLOCK_POS t0 = lstPos[i];
                // For example, a position of 2000 at a sample frequency of 1000 gives 2.0.
                lstXData[i] = t0.m_Pos / sampleFreq;
            }
            return lstXData;
        }
        private System.Collections.Generic.List<BLOCK_POS> GetPos(long iStart, long nCount)
        {
            if (this.m_PosOperator != null)
            {
                // The shared list is refreshed before every filter, so each call sees the
                // operator's current positions.
                this.m_PosOperator.ReadStaticPos(this.m_lstPos);
            }
            // The range is half-open. With iStart 100 and nCount 50, positions 100 through 149 are
            // kept, and an nCount of 0 keeps none. The order of m_lstPos is preserved.
            long iEnd = iStart + nCount;
            System.Collections.Generic.List<BLOCK_POS> lstPos = new System.Collections.Generic.List<BLOCK_POS>();
            for (int i = 0; i < this.m_lstPos.Count; i++)
            {
                BLOCK_POS t0 = this.m_lstPos[i];
                if (t0.m_Pos >= iStart)
                {
                    if (t0.m_Pos < iEnd)
                    {
                        lstPos.Add(t0);
                    }
                }
            }
            return lstPos;
        }
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            // Unknown parameter names return false, and Value is left as an empty string.
            bool result = false;
            Value = "";
            switch (strParamName)
            {
                // This signal always reports that no GPS data exists.
                case "ExistGPS":
                    {
                        result = true;
                        Value = false;
                        break;
                    }
                case "RotateSpeedType":
                    {
                        // True when the unit matches the first entry of RenneliaUnits.
                        Value = this.GetUnit() == SimulateSpeedParam.RenneliaUnits[0];
                        result = true;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// This list is shared by all reads, and GetPos rebuilds its contents through
        /// m_PosOperator.
        /// </summary>
        private System.Collections.Generic.List<BLOCK_POS> m_lstPos;
        /// <summary>
        /// It stays null until SetPosOperator is called. While it is null, GetPos filters the
        /// existing list without refreshing it.
        /// </summary>
        private SourceDataOperator m_PosOperator;
    }
}
