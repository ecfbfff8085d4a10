/*
 * Chart control that lists the signals for the current mode, passes time-area and anchor changes
 * on to its chart, and offers a context menu to delete the selected item. Signals come from the
 * active run in analysis mode or from the on-line query otherwise, filtered by the math method's
 * supported signal types. Selection changes go to the base class helpers, and a deletion ends by
 * raising the signal-selection event so the tree is rebuilt.
 */
using System;
using Algorithm;
using Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// Summary description for MachineStatusControl.
    /// </summary>
    class MachineStatusControl : BaseControl
    {
        #region 默认

        public const int DefaultWidth = 500;
        public const int DefaultHeight = 400;

        #endregion

        public MachineStatusControl()
        {
            m_CanExportToWord = false;
        }

        #region IViewControl 成员

        public System.Drawing.Brush GetBorderBrushFunc()
        {
            return base.GetBorerBrush();
        }

        /// <summary>
        /// 取信号
        /// </summary>
        public List<Signal> GetSignals()
        {
            ILookupSignal pLookup;
            // Analysis mode reads from the project's active run, on-line mode from the on-line
            // query. With no lookup available an empty list is returned rather than null.
            if (m_IsAnalysis)
            {
                pLookup = m_MainController.GetIProject().GetActiveIRun();
            }
            else
            {
                pLookup = m_MainController.GetOnlineQuery();
            }
            List<Signal> lstSignal = new List<Signal>();
            if (pLookup == null)
            {
                return lstSignal;
            }
            List<int> lstSignalType = new List<int>();
            // When the method declares no supported types, an empty type list is passed on.
            if (m_MathMethod.SupportSignalType != null)
            {
                lstSignalType = m_MathMethod.SupportSignalType.ToList();
            }
            pLookup.FindSignal(lstSignalType, ref lstSignal, true, false);

            return lstSignal;
        }

        /// <summary>
        /// Returns null when there is no preview panel.
        /// </summary>
        public PreviewInfo GetPreviewInfo()
        {
            PreviewInfo pi = null;
            if (m_DataPreView != null)
            {
                pi = m_DataPreView.GetTimeArea();
            }
            return pi;
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            // The base state is updated first so that the chart sees the new area when it is told
            // to refresh its preview info.
            base.SetTimeArea(info);
            if (m_Chat != null)
            {
                (m_Chat as JallaLor).SetPreviewInfo();
            }
        }

        public override void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            // Same order as in SetTimeArea: base state first, then the chart refresh.
            base.SetAnchorPoint(nIntantIndex, dbPoint);
            if (m_Chat != null)
            {
                (m_Chat as JallaLor).SetPreviewInfo();
            }
        }

        #endregion

        public IMainController GetMainController()
        {
            return m_MainController;
        }

        /// <summary>
        /// True only while sampling runs and it is not a scope sample; false when there is no
        /// controller.
        /// </summary>
        public bool IsStroing()
        {
            if (m_MainController == null)
            {
                return false;
            }
            return m_MainController.IsSampling() && !m_MainController.IsScopeSample();
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        /// <summary>
        /// 多选更改线.
        /// </summary>
        /// <param name="lstsignainfo"></param>
        /// <param name="bAdd"></param>
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            MultiSelectLine(lstsignainfo, bAdd);
        }

        public void ReLoadMachineStatView()
        {
            FireResetParamter();
        }

        protected override void InitPopMenu()
        {
            base.InitPopMenu();

            // Replaces the menu that the base set up with one that holds a single delete item.
            ContextMenuStrip menuOption = new ContextMenuStrip();
            m_ViewPopMenu = menuOption;

            ToolStripMenuItem itemDel = new ToolStripMenuItem(ObdeVio.MultiLanguage.GetText(LangID.Str_ExashState_DelCurrent));
            itemDel.Click += PopMenuItemDeleteCurrentClick;
            m_ViewPopMenu.Items.Add(itemDel);
        }

        /// <summary>
        /// Removes the chart's selected control, then raises the selection-changed event so that
        /// listeners rebuild the tree.
        /// </summary>
        void PopMenuItemDeleteCurrentClick(object sender, EventArgs e)
        {
            (m_Chat as JallaLor).RemoveSelectControl();
            RefreshTree();
        }

        public void RefreshTree()
        {
            FireSelectSignalChanged();
        }
    }
}
