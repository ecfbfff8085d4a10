using System.Collections.Generic;

namespace TallaVio
{
    /// <summary>
    /// D3Plugin集合
    /// </summary>
    public class Plugin3DCollection : List<D3Plugin>
    {
        #region Method

        /// <summary>
        /// 初始化 Plugin3DCollection 类的新实例。
        /// </summary>
        public Plugin3DCollection()
            : base()
        {
        }

        #endregion
    }
}
