/*
 * A table view control built on BaseControl that forwards mouse-wheel scrolling and time-range
 * changes to its chart, cast as TableChat. Selection changes, parameter resets and hardware access
 * are delegated to the base class or the main controller. In Word or analysis mode its context
 * menu holds only an export-to-bitmap entry.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using Common;
using System.Windows.Media.Media3D;
using System.Diagnostics.PerformanceData;

namespace ViewControl
{
    /// <summary>
    /// 表格类
    /// </summary>
    public class TableControl : BaseControl
    {
        #region 构造函数
        public TableControl():base()
        {
            this.m_CanExportToWord = true;
            // The handler is attached before InitPopMenu runs, so wheel events reach the chart
            // whenever m_Chat is set.
            base.MouseWheel += new System.Windows.Forms.MouseEventHandler(TableControl_MouseWheel);
            InitPopMenu();
        }
        void TableControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_Chat != null)
            {
                // Uses the system's lines-per-notch setting; a positive Delta is passed as true,
                // meaning scroll up.
                int wheelLines = SystemParameters.WheelScrollLines;

                ((TableChat)(m_Chat)).MouseWheel(wheelLines, e.Delta > 0);
            }
        }
        #endregion

        #region 多选控制
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // A single signal is toggled in or out of the selection rather than replacing it.
            this.DelOrAndLine(signainfo);
        }

        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            base.MultiSelectLine(lstsignainfo,bAdd);
        }
        #endregion

        #region 接口
        public void ResetParam()
        {
            this.FireResetParamter();
        }

        public Common.IHardWareCtrl GetHardWareCtrl()
        {
            if (this.m_MainController != null)
            {
                return this.m_MainController.GetHardWareCtrl();
            }
            // Null when no main controller is attached, so callers must check the result.
            return null;            
        }
        #endregion

        #region 功能
        public Algorithm.PreviewInfo GetPreviewInfo()
        {
            Algorithm.PreviewInfo preViewInfo = null;
            if (this.m_DataPreView != null)
            {
                preViewInfo = this.m_DataPreView.GetTimeArea();
            }
            return preViewInfo;
        }

        //跳转指定的时间轴
        public override void SetTimeArea(PreviewInfo info)
        {
            // The base call runs first so that TableChat.SetPreviewInfo reads the new time area.
            base.SetTimeArea(info);

            if (m_Chat != null)
            {
                ((TableChat)m_Chat).SetPreviewInfo();
            }
        }
        #endregion

        #region 右键菜单
        protected override void InitPopMenu()
        {
            base.InitPopMenu();
            if (m_IsRunInWord || m_IsAnalysis)
            {
                // Replaces the menu the base class built, so Word and analysis modes show only the
                // export entry added next.
                m_ViewPopMenu = new System.Windows.Forms.ContextMenuStrip();
                this.SetMenuForExport(10005, "10505", new EventHandler(this.ToBmpInWord));
            }
        }
        #endregion
    }
}
