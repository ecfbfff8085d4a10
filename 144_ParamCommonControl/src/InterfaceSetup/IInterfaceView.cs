using System.Windows;
namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// 连接界面帮助类
    /// </summary>
    internal interface IInterfaceView
    {
        /// <summary>
        /// 获取UserControl
        /// </summary>
        /// <returns></returns>
        System.Windows.Controls.UserControl GetUserControl();

    
        /// <summary>
        /// 所有者窗体
        /// </summary>
        Window OwnerWindow { set; get; }

        /// <summary>
        /// 是是否关闭软件
        /// </summary>
        bool IsCloseSoftWare { set; get; }

        /// <summary>
        ///设置参数
        /// </summary>
        void SetParam(Common.IMainController maincontrol);

        /// <summary>
        /// 释放内存
        /// </summary>
        void Dispose();
        /// <summary>
        /// 控件模式
        /// </summary>
        int ControlMode { set; get; }
    }

    /// <summary>
    /// 连接类型
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// 无
        /// </summary>
        Non = -1,
        /// <summary>
        /// 串口
        /// </summary>
        Com,
        /// <summary>
        /// 网口
        /// </summary>
        Net,
        /// <summary>
        /// PCI
        /// </summary>
        PCI,
        /// <summary>
        /// Usb
        /// </summary>
        Usb,
    }
}
