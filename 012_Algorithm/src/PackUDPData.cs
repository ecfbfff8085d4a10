/*
 * Carries one queued packet from producer to send thread. It holds the package it belongs to, that
 * package's serial and id copied at enqueue time, the bytes to send, optional bytes to store, and
 * the time string that names the storage file.
 */
namespace Algorithm
{
    internal class PackUDPData
    {
        public int m_PackShujvbianhao;
        public int m_PackXuhao;
        //打包的全局信息
        public Package m_Package;
        /// <summary>
        /// 保存实时数据的数组，保存数据库时和实时数据必须为同一数据
        /// </summary>
        public byte[] m_UDPByte = null;
        /// <summary>
        /// 保存文件数据
        /// </summary>
        public byte[] m_FileByte = null;
        /// <summary>
        /// 每组数据的第一行绝对时间文件名
        /// </summary>
        public string m_FirstTime;

        /// <summary>
        /// 释放数据
        /// </summary>
        public void Dispose()
        {
            if (m_UDPByte != null)
            {
                m_UDPByte = null;
            }
            if (m_FileByte != null)
            {
                m_FileByte = null;
            }
        }
    }
}
