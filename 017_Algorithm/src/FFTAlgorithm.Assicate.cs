namespace Algorithm
{
    public partial class FFTAlgorithm
    {
        /// <summary>
        /// 删除关联算法（克隆时建立的算法）的数据文件
        /// </summary>
        private void DelAssicateAlgorithmFile()
        {
            if (m_AssicateAlgorithm != null)
            {
                m_AssicateAlgorithm.DelAllFile();
            }
        }

        /// <summary>
        /// 关闭关联算法的数据文件
        /// </summary>
        private void CloseAssicateAlgorithmFile()
        {
            if (m_AssicateAlgorithm != null)
            {
                m_AssicateAlgorithm.CloseFile();
            }
        }
    }
}
