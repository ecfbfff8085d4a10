/*
 * Hosts a meter chart in a BaseControl and adds a context-menu choice of meter type. The
 * constructor sets the minimum size and Word export, and can hook the mouse wheel so wheel turns
 * move the gauge on the chart view. Time-area and signal-selection changes go to the base class,
 * which then recalculates the minimum size. The meter-type submenu is built inside InitPopMenu and
 * kept in m_MeterTypeRootItem. Clicking an item sends its type to the chart. Opening the menu asks
 * the chart for its current type and checks the matching item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows;
using AnalysisInterface;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public enum METERTYPE
    {
        /// <summary>
        /// Numbering starts at 1, so the four types are the ints 1 to 4. These ints go into the
        /// menu item tags and are compared with the type that query 60 returns.
        /// </summary>
        METER_ANGLE_90 = 1,
        METER_ANGLE_180,
        METER_ANGLE_270,
        METER_ANGLE_360
    }

    class MeterControl : BaseControl
    {
        /// <summary>
        /// Set by BuildPopMenuForMeterType and read by Menu_Opening, so the menu must be built
        /// before it first opens.
        /// </summary>
        private ToolStripMenuItem m_MeterTypeRootItem;

        public MeterControl(bool isnew = false)
            : base()
        {
            m_CanExportToWord = true;
            // The meter cannot be resized below 150 by 175.
            m_ControlMoveProcesser.MinWidth = 150;
            m_ControlMoveProcesser.MinHeight = 175;
            if(isnew)
            {
                // Only controls created with isnew get wheel handling; others ignore the wheel.
                this.MouseWheel += new System.Windows.Forms.MouseEventHandler(MeterControl_MouseWheel);
            }
        }

        private void MeterControl_MouseWheel(object sender,System.Windows.Forms.MouseEventArgs e)
        {
            if(m_Chat == null)
            {
                return;
            }

            var guagemove = 1;
            // The system wheel-scroll line count sets the step size, and the sign of Delta sets
            // the direction.
            guagemove = System.Windows.SystemParameters.WheelScrollLines;
            (m_Chat as NewMeterChatView).MouseWheel(guagemove,e.Delta > 0);
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            // Only the instant index and the yellow line position are used to set the anchor
            // point.
            SetAnchorPoint(info.InstantIndex,info.YellowLinePos);
        }

        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo,bool bAdd)
        {
            base.MultiSelectLine(lstsignainfo,bAdd);
            base.SetMinSize();
        }

        protected override void BaseControl_MouseUp(object sender,System.Windows.Forms.MouseEventArgs e)
        {
            base.BaseControl_MouseUp(sender,e);
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            base.DelOrAndLine(signainfo);
            base.SetMinSize();
        }

        protected override void InitPopMenu()
        {
            ContextMenuStrip viewPopmenu = new ContextMenuStrip();
            viewPopmenu.Opening += new CancelEventHandler(Menu_Opening);
            // The strip is stored before the base and the submenu builder run, because
            // BuildPopMenuForMeterType adds its root to m_ViewPopMenu.
            m_ViewPopMenu = viewPopmenu;

            base.InitPopMenu();

            BuildPopMenuForMeterType();

            if(m_IsRunInWord || m_IsAnalysis)
                this.SetMenuForExport((int)PUBLIC_MENU.EXPORT_BMP,((int)PUBLIC_MENU.EXPORT_BMP).ToString(),ToBmpInWord);
        }

        private void BuildPopMenuForMeterType()
        {
            ToolStripMenuItem rootItem = new ToolStripMenuItem(MultiLanguage.GetText(10608));
            m_MeterTypeRootItem = rootItem;

            ToolStripMenuItem item1 = new ToolStripMenuItem(MultiLanguage.GetText(10609));
            // Each tag holds the enum's int value, so the click and opening handlers can cast Tag
            // straight back to int.
            item1.Tag = (int)METERTYPE.METER_ANGLE_90;
            ToolStripMenuItem item2 = new ToolStripMenuItem(MultiLanguage.GetText(10610));
            item2.Tag = (int)METERTYPE.METER_ANGLE_180;
            ToolStripMenuItem item3 = new ToolStripMenuItem(MultiLanguage.GetText(10611));
            item3.Tag = (int)METERTYPE.METER_ANGLE_270;
            ToolStripMenuItem item4 = new ToolStripMenuItem(MultiLanguage.GetText(10612));
            item4.Tag = (int)METERTYPE.METER_ANGLE_360;

            rootItem.DropDownItems.AddRange(new ToolStripMenuItem[] { item1,item2,item3,item4 });
            item1.Click += PopMenuItemClick;
            item2.Click += PopMenuItemClick;
            item3.Click += PopMenuItemClick;
            item4.Click += PopMenuItemClick;
            m_ViewPopMenu.Items.Add(rootItem);
        }

        private void PopMenuItemClick(object sender,EventArgs e)
        {
            ToolStripMenuItem Mi = (ToolStripMenuItem)sender; // 将发送对象转换为ToolStripMenuItem类型
            if(Mi.Tag != null)
            {
                // Command 407 passes the chosen type to the chart.
                ExtFun.SendCmd(m_Chat,407,(int)Mi.Tag,null);
                if(m_IsRunInWord)
                {
                    // Inside Word the control only repaints; otherwise a parameter reset is fired.
                    this.Invalidate();
                }
                else
                {
                    FireResetParamter();
                }
            }
        }

        private void Menu_Opening(object sender,CancelEventArgs e)
        {
            // Query 60 returns the chart's current meter type in m_wParam.
            ExtFun.QueryCmd(m_Chat,m_QueyCmd,60,null,null);
            int ntype = (int)m_QueyCmd.m_wParam;
            // Uses the meter-type root kept when the submenu was built, wherever it sits in the menu.
            ToolStripMenuItem item1 = m_MeterTypeRootItem;
            foreach(ToolStripMenuItem item in item1.DropDownItems)
            {
                // Exactly one item is checked when the returned type is 1 to 4; for any other
                // value all four are unchecked.
                if((int)item.Tag == ntype)
                {
                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }
            }
        }
    }
}
