using System.Collections.Generic;
using Channel;

namespace ParamSetup
{
    /// <summary>
    /// 参数前置判断类管理器
    /// 将同一个参数ID的前置判断，组合到一起
    /// </summary>
    public class ParamGroupChannelMgr
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="paramId">参数ID</param>
        /// <param name="lst"></param>
        public ParamGroupChannelMgr(int paramId, List<ParamGroupChannel> lst)
        {
            // One manager holds every channel group built for a single parameter ID, so lookups by
            // ID find all groups for that parameter.
            this._ParamId = paramId;
            this.GroupChannels = lst;
        }

        #region 属性

        private int _ParamId;
        /// <summary>
        /// 参数ID
        /// </summary>
        public int ParamId
        {
            get
            {
                // The ID is fixed at construction, while GroupChannels can be replaced later.
                return this._ParamId;
            }
        }

        /// <summary>
        /// 通道分组集合
        /// </summary>
        public List<ParamGroupChannel> GroupChannels { get; set; }

        #endregion
    }
}
