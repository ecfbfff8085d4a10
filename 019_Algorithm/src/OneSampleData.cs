/*
 * One acquired sample: a status record, per-channel status strings and a float array of channel
 * readings. Clone gives the copy new arrays, so neither the copy nor the original sees later
 * changes to the other's array elements.
 */
using System;
using ObdeVio;

namespace Algorithm
{
    public class OneSampleData
    {
        public CMTSSampleStatus m_SampleStatus;
        public string[] m_MTSStatus;
        public float[] m_DHData;

        public OneSampleData Clone()
        {
            OneSampleData data = new OneSampleData();
            data.m_SampleStatus = m_SampleStatus;
            if (m_DHData != null)
            {
                data.m_DHData = new float[m_DHData.Length];
                // BlockCopy counts bytes, not elements, so the length is multiplied by the size of
                // a float; 10 readings copy 40 bytes.
                Buffer.BlockCopy(m_DHData, 0, data.m_DHData, 0, m_DHData.Length * 4);
            }
            if (m_MTSStatus != null)
            {
                data.m_MTSStatus = new string[m_MTSStatus.Length];
                for (int i = 0; i < m_MTSStatus.Length; ++i)
                {
                    data.m_MTSStatus[i] = m_MTSStatus[i];
                }
            }
            return data;
        }
    }
}
