namespace Algorithm
{
    /// <summary>
    /// NTP时间通道：文件中本通道为秒、下一通道为微秒，都是存储位中的整数原码（与NTPDataProcess一样按整数取，不按float解释），
    /// 读出的值为秒×1000000+微秒
    /// </summary>
    public class ReadChnDataCore_NTP : ReadChnDataCore
    {
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            int[] second = null;
            int[] microSecond = null;
            long nCount = m_FileReadCore.m_DataOperator.ReadSerialData(m_nFileReadIndex, nInstantIndex, iStart, iCount, ref second);
            long nCountUs = m_FileReadCore.m_DataOperator.ReadSerialData(m_nFileReadIndex + 1, nInstantIndex, iStart, iCount, ref microSecond);
            if (nCountUs < nCount)
            {
                nCount = nCountUs;
            }
            lstYData = new float[nCount];
            for (long i = 0; i < nCount; i++)
            {
                lstYData[i] = second[i] * 1000000L + microSecond[i];
            }
            if (bNeedX)
            {
                m_TimeSignal.CalXData(iStart, nCount, ref lstXData);
            }
            else if (lstXData == null)
            {
                lstXData = new float[0];
            }
            return nCount;
        }

        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            int[] second = null;
            int[] microSecond = null;
            long nCount = m_FileReadCore.m_DataOperator.ReadSerialData(m_nFileReadIndex, nInstantIndex, iStart, iCount, ref second);
            long nCountUs = m_FileReadCore.m_DataOperator.ReadSerialData(m_nFileReadIndex + 1, nInstantIndex, iStart, iCount, ref microSecond);
            if (nCountUs < nCount)
            {
                nCount = nCountUs;
            }
            lstYData = new double[nCount];
            for (long i = 0; i < nCount; i++)
            {
                lstYData[i] = second[i] * 1000000L + microSecond[i];
            }
            if (bNeedX)
            {
                m_TimeSignal.CalXData(iStart, nCount, ref lstXData, 0);
            }
            else if (lstXData == null)
            {
                lstXData = new double[0];
            }
            return nCount;
        }
    }
}
