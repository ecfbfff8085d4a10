using Algorithm;

namespace Project
{
    public partial class RenneliaTrig
    {
        /// <summary>
        /// 转速通道在本块中达到触发值时为真：数据按帧交织（一帧nChnCount个float值），
        /// 本通道的值从nStartBytes起、帧内第nChnOffset个
        /// </summary>
        private static bool CheckTrigData(int nChnCount, int nChnOffset, int nPerChnCount, byte[] data, int nStartBytes, float fltTrigValue)
        {
            if (data == null || nChnCount <= 0 || nPerChnCount <= 0)
            {
                return false;
            }
            int nBytes = ProcessStoreData.GetSaveTypeBytes(ProcessStoreData.SAVE_TYPE_FLOAT);
            // 只取缓冲区里实有的帧
            int nCount = System.Math.Min(nPerChnCount, (data.Length - nStartBytes) / (nChnCount * nBytes));
            if (nCount <= 0)
            {
                return false;
            }
            double[] values = ProcessStoreData.PickDataTodouble(0, ProcessStoreData.SAVE_TYPE_FLOAT, nChnCount, nChnOffset, nCount, data, nStartBytes);
            foreach (double value in values)
            {
                if (value >= fltTrigValue)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
