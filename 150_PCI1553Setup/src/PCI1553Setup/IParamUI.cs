using System.Windows.Controls;
using Channel;
using Algorithm;
using ObdeVio;
namespace PCI1553Setup
{
    /// <summary>
    /// 接口
    /// </summary>
    interface IParamUI
    {
        /// <summary>
        /// GetUserControl
        /// </summary>
        /// <returns></returns>
        UserControl GetUserControl();
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="chnParam"></param>
        void SetParam(PCI1553ChnParam chnParam);
        /// <summary>
        /// 填充参数
        /// </summary>
        void FillParam();
        /// <summary>
        /// This is called before a page is replaced or the view unloads. Implementations detach
        /// their handlers here.
        /// </summary>
        void Dispose();
    }
}
