/*
 * Keeps a list of float arrays. SetData replaces the contents with references to the caller's
 * arrays, not copies. After Dispose sets the list to null, every other method throws
 * NullReferenceException.
 */
using System.Collections.Generic;

namespace ViewControl
{
    public class SignalData
    {
        #region 数据成员

        //计算过的数据
        public List<float[]> m_Data = new List<float[]>();

        public bool m_bFirstData = false;

        #endregion

        #region 构造函数

        public SignalData()
        {

        }

        #endregion

        public void Dispose()
        {
            m_Data = null;
        }

        #region  辅助函数
        public void SetData(List<float[]> tmpData)
        {
            // Clearing comes first, so passing m_Data itself leaves it empty.
            m_Data.Clear();
            for (int i = 0; i < tmpData.Count; i++)
            {
                m_Data.Add(tmpData[i]);
            }
        }

        public void AddData(float[] tmpData)
        {
            m_Data.Add(tmpData);
        }

        public void ClearData()
        {
            m_Data.Clear();
        }
        #endregion
    }
}
