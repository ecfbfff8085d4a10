namespace Algorithm
{
    public static partial class ProcessStoreData
    {
        /// <summary>
        /// 在buffer中从nOffset起、每隔nStride字节一个值的nCount个值里找第一个达到触发值的：
        /// bHigh 时值不小于triggerValue，否则值不大于triggerValue。找到时nIndex为其序号
        /// </summary>
        public static bool CheckDataTrig(int nInstrumentType, int nSaveType, int nCount, byte[] buffer, int nOffset, int nStride,
            double triggerValue, bool bHigh, ref int nIndex)
        {
            for (int i = 0; i < nCount; i++)
            {
                int nPos = nOffset + i * nStride;
                if (nPos < 0 || nPos + GetSaveTypeBytes(nSaveType) > buffer.Length)
                {
                    break;
                }
                double value = ReadValue(nSaveType, buffer, nPos);
                if (bHigh ? value >= triggerValue : value <= triggerValue)
                {
                    nIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 持续触发：值在阈值的触发一侧（info.IsTrigValueBig 时大于，否则不大于）连续达到
        /// info.PersistentCount 个（至少1个）才算触发；计数跨块保留在info中，触发后重新计数。触发时nIndex为达到时的序号
        /// </summary>
        public static bool CheckDataTrigPersis(int nInstrumentType, int nSaveType, int nCount, byte[] buffer, int nOffset, int nStride,
            int nTrigValue, TrigPersisInfo info, ref int nIndex)
        {
            int nNeed = info.PersistentCount < 1 ? 1 : info.PersistentCount;
            for (int i = 0; i < nCount; i++)
            {
                int nPos = nOffset + i * nStride;
                if (nPos < 0 || nPos + GetSaveTypeBytes(nSaveType) > buffer.Length)
                {
                    break;
                }
                bool bBig = ReadValue(nSaveType, buffer, nPos) > nTrigValue;
                info.LastTrigValueBig = bBig;
                if (bBig != info.IsTrigValueBig)
                {
                    info.HasPersistentCount = 0;
                    continue;
                }
                info.HasPersistentCount++;
                if (info.HasPersistentCount >= nNeed)
                {
                    info.IsTrig = true;
                    info.HasPersistentCount = 0;
                    nIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}
