using System.Windows;
using System.Windows.Controls;

using Channel;
using Algorithm;
using ObdeVio;
using Common;

namespace PCI1553Setup
{
    /// <summary>
    /// Interaction logic for MTSet.xaml
    /// </summary>
    public partial class MTSet : UserControl,IParamUI
    {
        /// <summary>
        /// Monitor mode has no settings of its own. SetParam keeps nothing and FillParam writes
        /// nothing, so downloading in this mode changes only the stored bus mode.
        /// </summary>
        public MTSet()
        {
            InitializeComponent();
        }
        #region 实现IParamUI接口
        /// <summary>
        /// 获取UserControl
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// 析构
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// 参数处理
        /// </summary>
        public void FillParam()
        {

        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="chnParam"></param>
        public void SetParam(PCI1553ChnParam chnParam)
        {
        }
        #endregion
    }
}
