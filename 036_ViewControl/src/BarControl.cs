/*
 * A bar-chart view control that keeps a minimum size, forwards wheel scrolling to its chart,
 * groups signals for selection and adds a right-click submenu for picking the bar style. The menu
 * flow works through the shared chart object m_Chat: opening the menu asks the chart for its
 * current style and ticks the matching item, and clicking an item sends the chosen style back to
 * the chart. Selection changes go to the base class and then re-apply the minimum size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
using DisplayCommon;
using Algorithm;
using ObdeVio;
using System.Dynamic;
using System.Drawing;

namespace ViewControl
{
    /// <summary>
    /// Smallest size in pixels that the move/resize processor allows for a bar control.
    /// </summary>
    static class BarControlConst
    {
        public const int MinWidth = 60;
        public const int MinHeight = 145;
    }

     internal class BarControl : BaseControl
    {
        public BarControl(bool isnew = false)
        {
            this.m_CanExportToWord = true;
            m_ControlMoveProcesser.MinWidth = BarControlConst.MinWidth;
            m_ControlMoveProcesser.MinHeight = BarControlConst.MinHeight;
            // The wheel handler is attached only for new-style controls, because it casts the
            // chart to NewBarChatView.
            if (isnew)
                this.MouseWheel += BarControl_MouseWheel;
        }
         private void BarControl_MouseWheel(object sender, MouseEventArgs e)
         {
             int lines = 1;
             if (m_Chat == null)
                 return;
             // Uses the system wheel-scroll line count, and the sign of Delta gives the direction:
             // a positive Delta scrolls one way and a negative or zero Delta the other.
             lines = System.Windows.SystemParameters.WheelScrollLines;
             (m_Chat as NewBarChatView).MouseWheel(lines, e.Delta>0);
         }

         public System.Drawing.Color GetCurrentBorderColor()
         {
             return GetBorderColor();
         }

        public override void SetTimeArea(Algorithm.PreviewInfo info)
         {
             SetAnchorPoint(info.InstantIndex, info.YellowLinePos);
             
         }

         public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
         {
             base.MultiSelectLine(lstsignainfo, bAdd);
             // The selection may have changed the number of lines, so the minimum size is set
             // again.
             SetMinSize();
         }

         public override void ChangeSelectLine(SignalInfo signainfo)
         {
             DelOrAndLine(signainfo);
             SetMinSize();
         }

         protected override void BaseControl_MouseUp(object sender, MouseEventArgs e)
         {
             base.BaseControl_MouseUp(sender, e);
         }

         /// <summary>
         /// Splits allSignals into consecutive runs and returns the run chosen by index, wrapping
         /// around. Type-1 signals start a new run whenever MachineID changes. Other types start a
         /// new run when SignalType changes, and the first non-type-1 signal also closes off
         /// everything before it. For example, signals (type1/m1, type1/m1, type1/m2, type2, type2,
         /// type3) give the runs {0,1}, {2}, {3,4} and {5}, and index 5 picks run 5 % 4 = 1, which
         /// is {2}.
         /// </summary>
         public override List<SignalInfo> GetSelectedSignals(List<SignalInfo> allSignals, int index)
         {
             int currMachineID = -1;
             int currType = -1;
            bool isFirst = true;
             List<List<SignalInfo>> sortedList = new List<List<SignalInfo>>();
             int startpos = 0;
             for (int i = 0; i < allSignals.Count; i++)
             {
                 if (allSignals[i].SignalType == 1)
                 {
                     if (currMachineID != allSignals[i].MachineID && currMachineID != -1)
                     {
                         
                         sortedList.Add(allSignals.GetRange(startpos, i - startpos));
                         startpos = i;
                     }
                     // The last signal closes the final run, including itself.
                     if (i == allSignals.Count - 1)
                         sortedList.Add(allSignals.GetRange(startpos, i - startpos + 1));
                     currMachineID = allSignals[i].MachineID;
                  }
                 else
                 {
                     if (isFirst)
                     {
                         // If the list starts with a non-type-1 signal, this adds an empty range,
                         // which still counts as a run for the modulo.
                         sortedList.Add(allSignals.GetRange(startpos, i - startpos));
                         isFirst = false;
                         startpos = i;
                     }
                    
                     if (currType != allSignals[i].SignalType && currType != -1)
                     {
                         sortedList.Add(allSignals.GetRange(startpos, i - startpos));
                         startpos = i;
                     }
                     if (i == allSignals.Count - 1)
                         sortedList.Add(allSignals.GetRange(startpos, i - startpos + 1));
                     currType = allSignals[i].SignalType;
                 }
             }
            return sortedList[index % sortedList.Count];
         }


         protected override void InitPopMenu()
         {
             ContextMenuStrip menu = new ContextMenuStrip();
             menu.Opening += Menu_Opening;
             m_ViewPopMenu = menu;
             // The pop-up menu is assigned before the base setup and the bar-type submenu are
             // added, because both of them add items to m_ViewPopMenu.
             base.InitPopMenu();
             BuildPopMenuForBarType();

             if (m_IsRunInWord || m_IsAnalysis)
             {
                 base.SetMenuForExport(10005, "10505", ToBmpInWord);
             }
         }


         public override bool IsDisplayOnTreeControl(SignalInfo info)
         {
             // Signals with measure type 56 or 57 are left out of the tree view.
             if (info.MeasureType == 57 || info.MeasureType == 56)
                 return false;
             else
                 return true;
         }




         #region BarChartHelper

         private void BuildPopMenuForBarType()
         {
             // Each style item carries its BarType in Tag; Menu_Opening and PopMenuItemClick read
             // the Tag back as an int.
             ToolStripMenuItem menu = new ToolStripMenuItem(MultiLanguage.GetText(10601));
             ToolStripMenuItem column = new ToolStripMenuItem(MultiLanguage.GetText(10602));
             column.Tag = BarType.Column;

             ToolStripMenuItem threeD = new ToolStripMenuItem(MultiLanguage.GetText(10603));

             threeD.Tag = BarType.ThreeD;

             ToolStripMenuItem needle = new ToolStripMenuItem(MultiLanguage.GetText(10604));
             needle.Tag = BarType.Needle;

             ToolStripMenuItem LED = new ToolStripMenuItem(MultiLanguage.GetText(10605));
             LED.Tag = BarType.LED;

             menu.DropDownItems.AddRange(new ToolStripMenuItem[] { column, threeD, needle, LED });

             needle.Click += PopMenuItemClick;
             LED.Click += PopMenuItemClick;
             column.Click += PopMenuItemClick;
             threeD.Click += PopMenuItemClick;
            m_ViewPopMenu.Items.Add(menu);


         }

         private void PopMenuItemClick(object sender, EventArgs e)
         {
             ToolStripMenuItem item = (ToolStripMenuItem)sender;
             if (item.Tag != null)
             {

                 // Command 407 passes the chosen bar type to the chart.
                 m_Chat.SendCmd(407, (int)item.Tag, null);

                 // When running inside Word, only a repaint happens and FireResetParamter is
                 // skipped.
                 if (m_IsRunInWord)
                 {
                     Invalidate();
                     return;
                 }
                 FireResetParamter();
             }
         }

         private void Menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
         {
             // Query 60 puts the chart's current bar type into m_QueyCmd.m_wParam.
             m_Chat.QueryCmd(m_QueyCmd, 60, null, null);
             int drawType = (int)m_QueyCmd.m_wParam;
             ContextMenuStrip menu = sender as ContextMenuStrip;
             // Treats the first menu item as the bar-type submenu, so its position in the menu
             // matters.
             ToolStripMenuItem submenu = menu.Items[0] as ToolStripMenuItem;

             // Exactly the item whose Tag matches the current type gets a check mark, and all the
             // others are cleared.
             foreach (ToolStripMenuItem obj in submenu.DropDownItems)
             {
                 if ((int)obj.Tag == drawType)
                 {
                     obj.Checked = true;
                 }
                 else
                 {
                     obj.Checked = false;
                 }
             }
         }

         #endregion
    }
}
