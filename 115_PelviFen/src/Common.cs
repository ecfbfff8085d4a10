/*
 * Declares shared enums and the interface through which a host drives a modal-identification view:
 * pages are obtained by button or command ID, data and style parameters are pushed in, tool
 * buttons are routed to it, and Release is part of the contract.
 */
using ObdeVio;
using Algorithm;
using System.Windows.Controls;
using Display;

namespace PelviFen
{
    #region 公共枚举
    /// <summary>
    /// DataDeal is 0, so an uninitialised ControlPurpose field reads as DataDeal.
    /// </summary>
    public enum ControlPurpose
    {
        DataDeal = 0,
        ModeValidate,
        ShowPhase,
        SelectData
    }

    /// <summary>
    /// None is 2, not 0, so a default MouseStatus value is NoniusRect rather than None.
    /// </summary>
    internal enum MouseStatus
    {
        NoniusRect = 0,
        ChatRect = 1,
        None = 2,
    }
    #endregion

    public interface IModalIdentifyCommon
    {
        /// <summary>
        /// 获取模态的类型
        /// </summary>
        ForceType TypeID { get;}

        /// <summary>
        /// 支持的命令加载
        /// </summary>
        string[] CmdSupported { get;}
        /// <summary>
        /// 初始化;根据ID找到其对应的列表显示
        /// </summary>
        string Init(string selectedButtonID, out UserControl selectedUI);

        /// <summary>
        /// 找页包括视图和列表
        /// </summary>
        UserControl FindPage(string cmdID);
        /// <summary>
        /// 设置波形
        /// </summary>
        void SetData(string item);

        bool OnProcessToolButton(DHControlInfo info, Common.IBaseWindow baseWindow);
  
        void Release();

        /// <summary>
        /// 设置样式
        /// </summary>
        void SetStyleParamter(StyleParamter paramter);
    }

}
