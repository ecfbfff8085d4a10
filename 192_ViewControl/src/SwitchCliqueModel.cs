/*
 * Holds the list of output IO channels shared between SwitchCliqueControl, which fills it, and
 * MainPanel, which reads it on every timer tick and write click.
 */
namespace ViewControl
{
    #region 引用命名空间
    using System.Collections.Generic;
    using Channel;
    using ObdeVio;
    #endregion
    /// <summary>
    /// SwitchCliqueModel
    /// </summary>
    public class SwitchCliqueModel : NotifyPropertyChanged
    {
        #region 成员
        /// <summary>
        /// 触发通道集合
        /// </summary>
        public List<WpfChannel> IOChnParamItems;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SwitchCliqueModel()
        {
            IOChnParamItems = new List<WpfChannel>();
        }
        #endregion
        #region 公共方法     
        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            IOChnParamItems.Clear();
        }


        /// <summary>
        /// 设置通道集合
        /// </summary>
        /// <param name="items"></param>
        public void SetIOParam(List<WpfChannel> items)
        {
            // Refills the same list instance instead of replacing it, so anyone holding the model
            // or the list sees the new contents. Items are copied in order.
            IOChnParamItems.Clear();
            foreach (WpfChannel channel in items)
            {
                IOChnParamItems.Add(channel);
            }
        }
        #endregion
    }
}
