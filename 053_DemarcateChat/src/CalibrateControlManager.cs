/*
 * Acts as the hub of the calibration screen: it holds the header, parameter, value, result and
 * main windows and passes each public call on to the one window that does the work. SetParam must
 * run first, because every other method uses the stored window fields without a null check. The
 * Set...Param methods then give each window its dependencies, usually including a manager, so
 * windows reach one another through it; for example, the parameter window calls ReStart and
 * RefreshFucTypeRank here, and both go on to the header. ResetSize sends a size to the three
 * resizable windows, and SetStyleParam colours the main window.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using Channel;

namespace DemarcateChat
{
    public class CalibrateControlManager
    {
        #region 变量定义
        DemarcateParam m_DemarcateParam;
        DemarcateValue m_DemarcateValue;
        DemarcateResult m_DemarcateResult;
        DemarcateHeader m_DemarcateHeader;
        DemarcateMain m_DemarcateMain;
        /// <summary>
        /// Holds the parameter, value and result windows, in that order, once SetParam has run; the
        /// header and the main window are never resized through this list.
        /// </summary>
        List<IResetSize> lstIResetSize;
        #endregion

        #region 构造函数
        public CalibrateControlManager()
        {
            // Created here, so ResetSize finds an empty list rather than null when it is called
            // before SetParam.
            this.lstIResetSize = new List<IResetSize>();
        }
        #endregion

        #region 公共方法定义
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_DemarcateParam">采值参数窗口</param>
        /// <param name="_DemarcateValue">采值窗口</param>
        /// <param name="_DemarcateResult">结果窗口</param>
        public void SetParam(
            DemarcateParam _DemarcateParam,
            DemarcateValue _DemarcateValue,
            DemarcateResult _DemarcateResult,
            DemarcateHeader _DemarcateHeader,
            DemarcateMain _DemarcateMain)
        {
            // The windows are stored as given and none is checked for null; the forwarding methods
            // below use them directly.
            this.m_DemarcateParam = _DemarcateParam;
            this.m_DemarcateValue = _DemarcateValue;
            this.m_DemarcateResult = _DemarcateResult;
            this.m_DemarcateHeader = _DemarcateHeader;
            this.m_DemarcateMain = _DemarcateMain;

            // Each call appends all three windows, so calling SetParam twice makes ResetSize reach
            // each of them twice.
            this.lstIResetSize.Add(this.m_DemarcateParam);
            this.lstIResetSize.Add(this.m_DemarcateValue);
            this.lstIResetSize.Add(this.m_DemarcateResult);
        }

        /// <summary>
        /// 设置头部参数
        /// </summary>
        public void SetDemarcateHeaderParam(
             WPFDemarcateParam _WPFDemarcateParam,
            CalibrateControlManager _CalibrateControlManager,
            Common.IMainController _MainController,
            Common.IHardWareCtrl _IHardWareCtrl, 
            CalibrateParamManager _CalibrateParamManager)
        {
            this.m_DemarcateHeader.SetParam(_WPFDemarcateParam,
               _CalibrateControlManager,
               _MainController,
               _IHardWareCtrl,
               _CalibrateParamManager);
        }

        /// <summary>
        /// 设置采值参数
        /// </summary>
        public void SetDemarcateParamParam(
            ILookupSignal _OnLineQuery,
            WPFDemarcateParam _WPFDemarcateParam,
            CalibrateControlManager _CalibrateControlManager,
            CalibrateParamManager _CalibrateParamManager,
            Common.IMainController _MainController)
        {
            // The parameter window stores these references and at once loads its controls and its
            // channel list, so every dependency must be ready before this call.
            this.m_DemarcateParam.SetParam(
                _OnLineQuery,
                _WPFDemarcateParam,
                _CalibrateControlManager,
                _CalibrateParamManager,
                _MainController);
        }

        /// <summary>
        /// 设置采值界面
        /// </summary>
        public void SetDemarcateValueParam(
            WPFDemarcateParam _WPFDemarcateParam,
            List<Signal> _lstSiganl,
            List<Channel.HardChannel> lstHardChannel,
            CalibrateControlManager _CalibrateControlManager,
            CalibrateParamManager _CalibrateParamManager)
        {
            this.m_DemarcateValue.SetParam(
                _WPFDemarcateParam,
                _lstSiganl,
                lstHardChannel,
                _CalibrateControlManager,
                _CalibrateParamManager);
        }

        /// <summary>
        /// 设置结果界面
        /// </summary>
        public void SetDemarcateResultParam(
            WPFDemarcateParam _WPFDemarcateParam,
            CalibrateControlManager _CalibrateControlManager,
            Common.IMainController _MainController,
            Common.IHardWareCtrl _IHardWareCtrl,
            CalibrateParamManager _CalibrateParamManager)
        {
            this.m_DemarcateResult.SetParam(_WPFDemarcateParam,
                _CalibrateControlManager,
                _MainController,
                _IHardWareCtrl,
                _CalibrateParamManager);
        }

        #region 获取窗口控件

        /// <summary>
        /// 获取采值参数窗口
        /// </summary>
        public DemarcateParam GetDemarcateParam()
        {
            return this.m_DemarcateParam;
        }

        /// <summary>
        /// 获取采值窗口
        /// </summary>
        public DemarcateValue GetDemarcateValue()
        {
            return this.m_DemarcateValue;
        }

        /// <summary>
        /// 获取结果窗口
        /// </summary>
        public DemarcateResult GetDemarcateResult()
        {
            return this.m_DemarcateResult;
        }

        #region DemarcateHeader 窗口
        /// <summary>
        /// 隐藏拟合类
        /// </summary>
        public void HideDemarcateFucRank(bool isHide)
        {
            this.m_DemarcateHeader.HideDemarcateFucRank(isHide);
        }

        /// <summary>
        /// 将原始数据设置到物理通道中
        /// </summary>
        public void SetOrigionDataToHardChannel()
        {
            this.m_DemarcateHeader.SetOrigionDataToHardChannel();
        }
        #endregion

        #region DemarcateParam 窗口

        /// <summary>
        /// 获取通道参数
        /// </summary>
        public void GetDemarcateParamInfo(
            out WPFDemarcateParam _WPFDemarcateParam,
            out List<Signal> lstSignal,
            out List<Channel.HardChannel> lstHardChannel)
        {
            // Returns the shared parameter object plus the signals and hard channels of the
            // checked channels as two index-aligned lists; both are empty when no channel is
            // listed or checked.
            this.m_DemarcateParam.GetValue(
                out _WPFDemarcateParam,
                out lstSignal,
                out lstHardChannel);
        }

        /// <summary>
        /// 初始化原始列表
        /// <para>用于重启时调用</para>
        /// </summary>
        public void InitDemarcateParamList(List<WPFChannel> lstWPFChannel)
        {
            // Replaces the channel list; signals dropped from it lose their serial-change handler.
            this.m_DemarcateParam.InitList(lstWPFChannel);
        }
        #endregion

        #region DemarcateResult 窗口
        /// <summary>
        /// 释放结果窗口
        /// </summary>
        public void DisposeDemarcateResultWinHost()
        {
            this.m_DemarcateResult.Dispose();
        }
        #endregion

        #region DemarcateValue 窗口
        /// <summary>
        ///  设置正在采值的项
        /// </summary>
        public void SetDemarcateValueDemarcatingItem(WPFDemarcateParam item)
        {
            this.m_DemarcateValue.SetDemarcatingItem(item);
        }

        /// <summary>
        /// 设置采值项
        /// </summary>
        public void SetDemarcateValueDataGridItems(List<WPFDemarcateParam> lstParam)
        {
            this.m_DemarcateValue.SetDataGridItems(lstParam);
        }

        /// <summary>
        /// 获取采值所需的参数
        /// </summary>
        public void GetDemarcateValueDemarcateSignal(out List<Signal> lstSignal, out List<Channel.HardChannel> lstHardChannel)
        {
            this.m_DemarcateValue.GetDemarcateSignal(out lstSignal,out lstHardChannel);
        }

        /// <summary>
        /// 获取采值项
        /// </summary>
        public List<WPFDemarcateParam> GetDemarcateValueDemarcateItems()
        {
            return this.m_DemarcateValue.GetDemarcateItems();
        }
        #endregion

        #region DemarcateResult 窗口
        /// <summary>
        /// 初始化结果
        /// </summary>
        public void InitDemarcateResultDataGrid()
        {
            this.m_DemarcateResult.InitDataGrid();
        }

        /// <summary>
        /// 设置结果
        /// </summary>
        public void SetDemarcateResultData(List<CalResult> lstResult)
        {
            this.m_DemarcateResult.SetData(lstResult);
        }

        /// <summary>
        /// 获取计算结果
        /// </summary>
        public List<CalResult> GetDemarcateResultCalResult()
        {
            return this.m_DemarcateResult.GetCalResult();
        }
        #endregion

        #region DemarcateHeader 窗口
        /// <summary>
        /// 重置采值信息
        /// </summary>
        public void ResetDemarcateInfo()
        {
            this.m_DemarcateHeader.ResetDemarcateInfo();
        }

        /// <summary>
        /// 重新采值按钮使能开关
        /// </summary>
        public void ReDemarceteButtonEnableStatus(bool isEnable)
        {
            this.m_DemarcateHeader.ReDemarceteButtonEnableStatus(isEnable);
        }

        /// <summary>
        /// 使得结果窗口采值按钮可用
        /// </summary>
        public void LetCalButtonEnable()
        {
            this.m_DemarcateHeader.LetCalButtonEnable();
        }

        /// <summary>
        /// 采集当前值
        /// </summary>
        public void DemarcateCurrent(WPFDemarcateParam param)
        {
            this.m_DemarcateHeader.DemarcateCurrent(param);
        }

        /// <summary>
        /// 重启
        /// </summary>
        public void ReStart()
        {
            // Also reached from the parameter window when the serial number of a listed signal
            // changes.
            this.m_DemarcateHeader.ReStart(); 
        }

        /// <summary>
        /// 刷新拟合类型
        /// </summary>
        public void RefreshFucTypeRank()
        {
            // Called by the parameter window after the standard point count or the journey type
            // changes.
            this.m_DemarcateHeader.RefreshFucTypeRank();
        }
        /// <summary>
        /// 重置大小
        /// </summary>
        public void ResetSize(double h, double w)
        {
            // The list is never null after construction; this check returns early before SetParam
            // has filled it.
            if(this.lstIResetSize == null || this.lstIResetSize.Count == 0)
            {
                return;
            }
            // 58 is taken from the height and 5 from the width before the size is passed on; e.g.
            // 600 by 800 becomes 542 by 795, and the parameter window then sets its list height to
            // 492.
            double _h = h - 58;
            double _w = w - 5;
            foreach (IResetSize temp in this.lstIResetSize)
            {
                temp.ResetSize(_h, _w);
            }
        }

        Display.StyleParamter m_StyleParamter;
        /// <summary>
        /// 设置颜色
        /// </summary>
        public void SetStyleParam(Display.StyleParamter obj)
        {
            this.m_StyleParamter = obj;
            // The colour's A, R, G and B channels are copied into a WPF colour so that a brush can
            // be built for the main window.
            var color = obj.ClrChartPanel;
            System.Windows.Media.SolidColorBrush backgroudcolor = new System.Windows.Media.SolidColorBrush( System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            this.m_DemarcateMain.SetValue(System.Windows.Controls.Control.BackgroundProperty, backgroudcolor);
            var colorText = obj.ClrTitle;
            System.Windows.Media.SolidColorBrush textcolor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(colorText.A, colorText.R, colorText.G, colorText.B));
            // TextBox.ForegroundProperty is the same property as Control.ForegroundProperty, which
            // WPF inherits down the element tree, so child elements without their own foreground
            // show the title colour.
            this.m_DemarcateMain.SetValue(System.Windows.Controls.TextBox.ForegroundProperty, textcolor);
        }
        #endregion
        #endregion
        #endregion
    }
}
