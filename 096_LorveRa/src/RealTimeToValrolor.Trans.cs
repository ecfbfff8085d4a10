using System.Collections.Generic;
using Algorithm;

namespace LorveRa
{
    public partial class RealTimeToValrolor
    {
        public RealTimeToValrolor()
        {
            m_ProcessData = new ProcessData();
            m_OutputSignal = new List<Signal>();
            m_OutSerialNumber = new List<string>();
        }

        /// <summary>
        /// 数据转移是否已开始（PrePareTrans 之后、StopTrans 之前）
        /// </summary>
        public bool IsStart()
        {
            return m_bTrans;
        }

        /// <summary>
        /// 发出一个数据块：各信号数据按 PrePareTrans 发给硬件的通道顺序（m_OutSerialNumber）依次相接，
        /// 经输出源 1（与 IsSupportOutput 查询的输出源相同）发出，nEndPos 为该块的结束位置
        /// </summary>
        protected void SendOutputData(int nEndPos, Dictionary<string, float[]> dicData)
        {
            List<float[]> lstData = new List<float[]>();
            foreach (string strSerial in m_OutSerialNumber)
            {
                float[] arrData;
                if (dicData.TryGetValue(strSerial, out arrData) && arrData != null)
                    lstData.Add(arrData);
            }
            if (lstData.Count == 0)
                return;
            int nDataCount = lstData[0].Length;
            float[] arrAll = new float[nDataCount * lstData.Count];
            for (int i = 0; i < lstData.Count; i++)
                System.Array.Copy(lstData[i], 0, arrAll, i * nDataCount, System.Math.Min(nDataCount, lstData[i].Length));
            int nRet;
            m_HardWareControl.SendDataOut(1, nEndPos, lstData.Count, nDataCount, arrAll, out nRet);
        }
    }
}
