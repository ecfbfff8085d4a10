/*
 * Keeps a reusable byte buffer large enough for a payload plus four extra bytes. Each Reset sets
 * the stored data count back to zero.
 */
namespace Algorithm
{
    class CHN_Data
    {
        //数据起始位置
        public long m_StartPos;
        //总数据量
        public int m_nDataCount;
		public byte[] m_Buffer;

        public void Reset(int databytesCount)
        {
            int remainCount;
            m_nDataCount = 0;
            int nCount = databytesCount + sizeof(int);

            if (m_Buffer == null)
            {
                m_Buffer = new byte[nCount];
            }
            else if (m_Buffer.Length < nCount)
            {
                m_Buffer = new byte[nCount];
            }
            else
            {
                remainCount = m_Buffer.Length - nCount;
                // For example, asking for 1000 bytes needs 1004. A 200000-byte buffer would leave
                // 198996 spare and be replaced; otherwise old contents stay.
                if(remainCount > 102400)
                {
                    m_Buffer = new byte[nCount];
                }
            }
            
        }

    }
}
