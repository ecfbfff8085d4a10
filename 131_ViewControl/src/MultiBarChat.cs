/*
 * Drives a paged panel of bar and digital display controls that show per-channel values for one of
 * four layouts, chosen from the parameter object. SetParam, or a mode change, rebuilds the
 * controls from parallel lists, gives them page numbers by the layout's per-screen count, places
 * them in the layout manager's rectangles and reapplies the last result data. RefreshResultData
 * copies each new result set into the controls by list position, marks invalid values with a
 * forced brush and updates the off-page alarm tip. DrawAllLine paints the title, the tip and only
 * the current page's controls, while the mouse handlers select a control or open its preview
 * image. The control list, its page numbers and the layout rectangles must stay in step, so every
 * add or remove re-pages and re-places all controls.
 */
using Algorithm;
using ObdeVio;
using Display;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ViewControl;

namespace ViewControl
{
    /// <summary>
    /// Chart that owns its display controls; the order of its list is at once the drawing order,
    /// the page order and the order in which layout rectangles are handed out.
    /// </summary>
    class MultiBarChat : Chat
    {
        /// <summary>
        /// All display controls of the current layout. A control's position in this list sets its
        /// page index (position divided by the per-screen count) and, within one data type, which
        /// result array element it shows.
        /// </summary>
        private List<DisplayControl> m_lstBarControl;

        /// <summary>
        /// Holds the layout type, its rows, columns and rectangles, the title text and the alarm
        /// tip text with the positions that DrawAllLine paints them at.
        /// </summary>
        private LayOutMgr m_LayOutMgr;

        /// <summary>
        /// Shared settings: alarm values, current page index, detection mode and non-detection data
        /// type, from which the layout type is derived.
        /// </summary>
        private MultiBarParam m_MultiBarParam;

        /// <summary>
        /// Last result set received, kept so ReLoadLayOut can refill newly built controls; it stays
        /// null until the first non-null RefreshResultData.
        /// </summary>
        private ResultData m_ResultData;

        /// <summary>
        /// Signal source used by GetAllTimeSignal; it is null until SetParam, so a RealTime layout
        /// cannot be built before that call.
        /// </summary>
        private IOnLineQuery m_IOnLineQuery;

        /// <summary>
        /// The layout manager starts with the layout type the parameter derives; no controls exist
        /// until SetParam triggers ReLoadLayOut.
        /// </summary>
        public MultiBarChat(MultiBarParam multiBarParam)
        {
            m_lstBarControl = new List<DisplayControl>();
            m_LayOutMgr = new LayOutMgr(multiBarParam.GetLayOutType());
            m_MultiBarParam = multiBarParam;
            m_ResultData = null;
        }

        /// <summary>
        /// Repaints through the parent's Invoke so the repaint runs on the parent's thread; does
        /// nothing while no parent is attached.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_Parent != null)
            {
                m_Parent.Invoke(new Action(() =>
                {
                    Refresh();
                }));
            }
        }

        /// <summary>
        /// Must run before any layout that needs signals is built: it stores the query and then
        /// rebuilds every control for the current layout.
        /// </summary>
        public void SetParam(IOnLineQuery iOnLineQuery)
        {
            m_IOnLineQuery = iOnLineQuery;
            ReLoadLayOut();
        }

        /// <summary>
        /// Returns the raw alarm settings as stored, not the per-bar limits that GetBarAlarmValue
        /// derives for the controls.
        /// </summary>
        public void GeAlarm1Alarm2Value(out float alarm1, out float alarm2)
        {
            alarm1 = m_MultiBarParam.m_Alarm1;
            alarm2 = m_MultiBarParam.m_Alarm2;
        }

        /// <summary>
        /// Computes the text shown when an alarm is active on a page the user is not looking at.
        /// Only the RealTime layout has such a tip; every other layout leaves it empty.
        /// </summary>
        private void SetAlarmTipInfo()
        {
            // Cleared first so the tip disappears once no off-page alarm remains.
            m_LayOutMgr.m_AlarmTipInfo = "";
            if (m_LayOutMgr.LayOutEnum == LayOutEnum.RealTime)
            {
                List<DisplayControl> lstDisplayControl = GetDisplayControl(DisplayDataType.JianCeStatValue);
                // -1 means no off-page alarm. When several pages hold alarming controls, the one
                // latest in the list wins: with current page 0 and alarms on pages 1 and 2, the
                // index ends as 2.
                int nPageIndex = -1;
                for (int i = 0; i < lstDisplayControl.Count; i++)
                {
                    DisplayControl lhs = lstDisplayControl[i];
                    bool bLastAlarmStatus = lhs.GetLastAlarmStatus();
                    int nControlPageIndex = lhs.GetPageIndex();
                    if (bLastAlarmStatus && nControlPageIndex != m_MultiBarParam.m_CurrentPageIndex)
                    {
                        nPageIndex = nControlPageIndex;
                    }
                }
                if (nPageIndex != -1)
                {
                    // Page indices are 0-based while the tip takes the page number plus one, so
                    // index 2 is shown as 3.
                    m_LayOutMgr.m_AlarmTipInfo = LayOutMgr.GetAlarmTipInfo(nPageIndex + 1);
                }
            }
        }

        /// <summary>
        /// Entry point for new results. A null set is ignored and the previous data stays;
        /// otherwise the active layout copies its arrays into the controls of the matching data
        /// type by index, then the tip is updated and the panel repainted.
        /// </summary>
        public void RefreshResultData(ResultData resultData)
        {
            if (resultData == null)
            {
                return;
            }
            m_ResultData = resultData;
            // Forced brushes from the previous data are cleared first, so a value that became
            // valid again is drawn normally.
            foreach (DisplayControl itemControl in m_lstBarControl)
            {
                itemControl.SetIsForceUseBrush(false);
            }
            switch (m_LayOutMgr.LayOutEnum)
            {
                case LayOutEnum.RealTime:
                    {
                        // The four lists line up by channel index because ReLoadLayOut adds one
                        // control of each type per channel, except the last channel, which only
                        // has a ShuCaiChnValue control; the loop over JianCeStatValue controls
                        // therefore never reaches that last channel.
                        List<DisplayControl> lstSCControl = GetDisplayControl(DisplayDataType.ShuCaiChnValue);
                        List<DisplayControl> lstJianCeStatValue = GetDisplayControl(DisplayDataType.JianCeStatValue);
                        List<DisplayControl> lstJianCeDamageData = GetDisplayControl(DisplayDataType.JianCeDamageData);
                        List<DisplayControl> lstJianCeSumdamageData = GetDisplayControl(DisplayDataType.JianCeSumdamageData);
                        // Stops at whichever is shorter, the statistic control list or the damage
                        // array; the statistic and cumulative damage arrays are read at the same
                        // index. The channel-value controls get no value here, they keep their
                        // Signal.
                        for (int i = 0; i < lstJianCeStatValue.Count; i++)
                        {
                            if (m_ResultData.m_JianCeDamageData.Length <= i)
                            {
                                break;
                            }
                            float fValue = m_ResultData.m_JianCeStatValue[i];
                            // An invalid statistic greys out the whole channel: its channel value,
                            // statistic, damage and cumulative damage controls all switch to the
                            // forced brush.
                            bool bValueOK = DrawBar.IsJianCeStatValueValid(fValue);
                            if (!bValueOK)
                            {
                                lstSCControl[i].SetIsForceUseBrush(true);
                                lstJianCeStatValue[i].SetIsForceUseBrush(true);
                                lstJianCeDamageData[i].SetIsForceUseBrush(true);
                                lstJianCeSumdamageData[i].SetIsForceUseBrush(true);
                            }
                            lstJianCeStatValue[i].SetBarValue(fValue);
                            lstJianCeDamageData[i].SetBarValue(m_ResultData.m_JianCeDamageData[i]);
                            lstJianCeSumdamageData[i].SetBarValue(m_ResultData.m_JianCeSumdamageData[i]);
                        }
                    }
                    break;
                // Each of the three non-detection layouts fills one control per group from its own
                // array, bounded the same way, and only that bar is forced when its value is
                // invalid.
                case LayOutEnum.UpDownChordPole:
                    {
                        List<DisplayControl> lstDisplayControl = GetDisplayControl(DisplayDataType.FeiJianCeCValue);
                        for (int i = 0; i < lstDisplayControl.Count; i++)
                        {
                            if (m_ResultData.m_FeiJianCeCValue.Length <= i)
                            {
                                break;
                            }
                            float fValue = m_ResultData.m_FeiJianCeCValue[i];
                            bool bValueOK = DrawBar.IsFeiJianCeStatValueValid(fValue);
                            if (!bValueOK)
                            {
                                lstDisplayControl[i].SetIsForceUseBrush(true);
                            }
                            lstDisplayControl[i].SetBarValue(fValue);
                        }
                    }
                    break;
                case LayOutEnum.TopHorizontalPole:
                    {
                        List<DisplayControl> lstDisplayControl = GetDisplayControl(DisplayDataType.FeiJianCeHValue);
                        for (int i = 0; i < lstDisplayControl.Count; i++)
                        {
                            if (m_ResultData.m_FeiJianCeHValue.Length <= i)
                            {
                                break;
                            }
                            float fValue = m_ResultData.m_FeiJianCeHValue[i];
                            bool bValueOK = DrawBar.IsFeiJianCeStatValueValid(fValue);
                            if (!bValueOK)
                            {
                                lstDisplayControl[i].SetIsForceUseBrush(true);
                            }
                            lstDisplayControl[i].SetBarValue(m_ResultData.m_FeiJianCeHValue[i]);
                        }
                    }
                    break;
                case LayOutEnum.ObliqueSupportPole:
                    {
                        List<DisplayControl> lstDisplayControl = GetDisplayControl(DisplayDataType.FeiJianCeBValue);
                        for (int i = 0; i < lstDisplayControl.Count; i++)
                        {
                            if (m_ResultData.m_FeiJianCeBValue.Length <= i)
                            {
                                break;
                            }
                            float fValue = m_ResultData.m_FeiJianCeBValue[i];
                            bool bValueOK = DrawBar.IsFeiJianCeStatValueValid(fValue);
                            if (!bValueOK)
                            {
                                lstDisplayControl[i].SetIsForceUseBrush(true);
                            }
                            lstDisplayControl[i].SetBarValue(m_ResultData.m_FeiJianCeBValue[i]);
                        }
                    }
                    break;
            }
            // The alarm tip is recomputed after the values are set, because it reads each
            // control's last alarm status.
            SetAlarmTipInfo();
            Refresh();
        }

        /// <summary>
        /// Returns matching controls in list order across all pages; callers rely on that order to
        /// pair a control with an array index.
        /// </summary>
        private List<DisplayControl> GetDisplayControl(DisplayDataType displayDataType)
        {
            List<DisplayControl> lst = new List<DisplayControl>();
            foreach (DisplayControl barcontrol in m_lstBarControl)
            {
                if (barcontrol.GetDisplayDataType() == displayDataType)
                {
                    lst.Add(barcontrol);
                }
            }
            return lst;
        }

        /// <summary>
        /// Same filter by display kind instead of data type, used to reach only the Bar controls.
        /// </summary>
        private List<DisplayControl> GetDisplayControl(DisplayType displayType)
        {
            List<DisplayControl> lst = new List<DisplayControl>();
            foreach (DisplayControl barcontrol in m_lstBarControl)
            {
                if (barcontrol.GetDisplayType() == displayType)
                {
                    lst.Add(barcontrol);
                }
            }
            return lst;
        }

        /// <summary>
        /// Rebuilds the control set from scratch: all controls are disposed, eight parallel lists
        /// describe the new ones entry by entry, and AddController turns each entry into a control.
        /// Every list must get exactly one item per entry, or AddController adds nothing at all.
        /// </summary>
        private void ReLoadLayOut()
        {
            RemoveAllControllers();
            List<DisplayDataType> lstDisplayDataType = new List<DisplayDataType>();
            List<DisplayType> lstDisplayType = new List<DisplayType>();
            List<Signal> lstSignal = new List<Signal>();
            List<string> lstRunSerialNumber = new List<string>();
            List<string> lstDisplayString = new List<string>();
            List<bool> lstVisible = new List<bool>();
            List<SolidBrush> lstForceBrush = new List<SolidBrush>();
            List<bool> lstRotate = new List<bool>();
            // The group count drives the three non-RealTime layouts; RealTime instead builds one
            // group of four controls per signal found.
            int nGroupCount = m_LayOutMgr.GroupCount;
            switch (m_LayOutMgr.LayOutEnum)
            {
                case LayOutEnum.RealTime:
                    {
                        List<Signal> lstSC = new List<Signal>();
                        GetAllTimeSignal(ref lstSC);
                        for (int i = 0; i < lstSC.Count; i++)
                        {
                            // Two-digit channel label: i = 0 gives "01", i = 8 gives "09", i = 9
                            // gives "10".
                            string sNo = "";
                            if (i >= 0 && i <= 8)
                            {
                                sNo = "0" + (i + 1).ToString();
                            }
                            else
                            {
                                sNo = (i + 1).ToString();
                            }
                            // The last signal gets a different group of four: two hidden
                            // placeholder bars and a hidden digital of type Non, with only its
                            // channel value shown as a digital, all with the rotate flag set.
                            if (i == lstSC.Count - 1)
                            {
                                lstDisplayDataType.Add(DisplayDataType.Non);
                                lstDisplayType.Add(DisplayType.Bar);
                                lstSignal.Add(null);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(string.Format(MultiLanguage.GetText(36030), sNo));
                                lstVisible.Add(false);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(true);
                                lstDisplayDataType.Add(DisplayDataType.Non);
                                lstDisplayType.Add(DisplayType.Bar);
                                lstSignal.Add(null);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(string.Format(MultiLanguage.GetText(36031), sNo));
                                lstVisible.Add(false);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(true);
                                lstDisplayDataType.Add(DisplayDataType.ShuCaiChnValue);
                                lstDisplayType.Add(DisplayType.Digital);
                                lstSignal.Add(lstSC[i]);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(MultiLanguage.GetText(36037));
                                lstVisible.Add(true);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(true);
                                lstDisplayDataType.Add(DisplayDataType.Non);
                                lstDisplayType.Add(DisplayType.Digital);
                                lstSignal.Add(null);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(MultiLanguage.GetText(36036));
                                lstVisible.Add(false);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(true);
                            }
                            else
                            {
                                // Any other signal gets four consecutive controls: a visible
                                // channel bar, a statistic bar, and damage and cumulative damage
                                // digitals.
                                lstDisplayDataType.Add(DisplayDataType.ShuCaiChnValue);
                                lstDisplayType.Add(DisplayType.Bar);
                                lstSignal.Add(lstSC[i]);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(string.Format(MultiLanguage.GetText(36030), sNo));
                                lstVisible.Add(true);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(false);
                                lstDisplayDataType.Add(DisplayDataType.JianCeStatValue);
                                lstDisplayType.Add(DisplayType.Bar);
                                lstSignal.Add(null);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(string.Format(MultiLanguage.GetText(36031), sNo));
                                lstVisible.Add(true);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(false);
                                lstDisplayDataType.Add(DisplayDataType.JianCeDamageData);
                                lstDisplayType.Add(DisplayType.Digital);
                                lstSignal.Add(null);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(MultiLanguage.GetText(36035));
                                lstVisible.Add(true);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(false);
                                lstDisplayDataType.Add(DisplayDataType.JianCeSumdamageData);
                                lstDisplayType.Add(DisplayType.Digital);
                                lstSignal.Add(null);
                                lstRunSerialNumber.Add("OnLineRunSerialNumber");
                                lstDisplayString.Add(MultiLanguage.GetText(36036));
                                lstVisible.Add(true);
                                lstForceBrush.Add(BaseDraw.m_ForceBrushShenHui);
                                lstRotate.Add(false);
                            }
                        }
                    }
                    break;
                case LayOutEnum.UpDownChordPole:
                    {
                        // The label format takes the 1-based group number, so group 0 is labelled
                        // 1; these layouts have no signals and use the lighter forced brush.
                        string sText = MultiLanguage.GetText(36032);
                        for (int i = 0; i < nGroupCount; i++)
                        {
                            lstDisplayDataType.Add(DisplayDataType.FeiJianCeCValue);
                            lstDisplayType.Add(DisplayType.Bar);
                            lstSignal.Add(null);
                            lstRunSerialNumber.Add("OnLineRunSerialNumber");
                            lstDisplayString.Add(string.Format(sText, i + 1));
                            lstVisible.Add(true);
                            lstForceBrush.Add(BaseDraw.m_ForceBrushQianHui);
                            lstRotate.Add(false);
                        }
                    }
                    break;
                case LayOutEnum.TopHorizontalPole:
                    {
                        string sText = MultiLanguage.GetText(36033);
                        for (int i = 0; i < nGroupCount; i++)
                        {
                            lstDisplayDataType.Add(DisplayDataType.FeiJianCeHValue);
                            lstDisplayType.Add(DisplayType.Bar);
                            lstSignal.Add(null);
                            lstRunSerialNumber.Add("OnLineRunSerialNumber");
                            lstDisplayString.Add(string.Format(sText, i + 1));
                            lstVisible.Add(true);
                            lstForceBrush.Add(BaseDraw.m_ForceBrushQianHui);
                            lstRotate.Add(false);
                        }
                    }
                    break;
                case LayOutEnum.ObliqueSupportPole:
                    {
                        string sText = MultiLanguage.GetText(36034);
                        for (int i = 0; i < nGroupCount; i++)
                        {
                            lstDisplayDataType.Add(DisplayDataType.FeiJianCeBValue);
                            lstDisplayType.Add(DisplayType.Bar);
                            lstSignal.Add(null);
                            lstRunSerialNumber.Add("OnLineRunSerialNumber");
                            lstDisplayString.Add(string.Format(sText, i + 1));
                            lstVisible.Add(true);
                            lstForceBrush.Add(BaseDraw.m_ForceBrushQianHui);
                            lstRotate.Add(false);
                        }
                    }
                    break;
            }
            // Order matters: controls must exist before the rectangles are computed and handed
            // out, and only then are they refilled from the retained result data and repainted.
            AddController(lstDisplayDataType, lstDisplayType, lstSignal, lstRunSerialNumber, lstDisplayString, lstVisible, lstForceBrush, lstRotate);
            CalLayOutMgr_LocaltionAndSize();
            SetBarControl_LocaltionAndSize();
            RefreshResultData(m_ResultData);
            Refresh();
        }

        /// <summary>
        /// Paints one frame: background, title, alarm tip, then only the controls whose page index
        /// equals the current page.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            graph.Clear(m_CurrentStyle.ClrChartPanel);
            Font font = GetTitleFont();
            Brush brush = new SolidBrush(m_CurrentStyle.ClrTitle);
            graph.DrawString(m_LayOutMgr.m_LayOutName, font, brush, m_LayOutMgr.m_LayOutNameLocation);
            graph.DrawString(m_LayOutMgr.m_AlarmTipInfo, font, m_LayOutMgr.m_AlarmTipInfoBrush, m_LayOutMgr.m_AlarmTipInfoLocation);
            // Font and title brush are created here and disposed; the tip brush belongs to the
            // layout manager and is left alone.
            font.Dispose();
            font = null;
            brush.Dispose();
            brush = null;
            int pageIndex = m_MultiBarParam.m_CurrentPageIndex;
            // Filtering by page keeps off-page controls from fetching data or drawing; each shown
            // control pulls new data just before it draws.
            List<DisplayControl> lstBarControlSameIndex = m_lstBarControl.Where(s => s.GetPageIndex() == pageIndex).ToList();
            foreach (DisplayControl barControl in lstBarControlSameIndex)
            {
                barControl.GetNewData();
                barControl.Draw(graph);
            }
        }

        /// <summary>
        /// Handles host commands. ID 0 recomputes all positions from the parent's current size; ID
        /// 5 pushes the parent's preview time index and line position to every control. Any other
        /// ID returns false, marking it unhandled.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bHandled = false;
            switch (cmd.m_OperateID)
            {
                case 0:
                    {
                        bHandled = true;
                        CalLayOutMgr_LocaltionAndSize();
                        SetBarControl_LocaltionAndSize();
                        Refresh();
                    }
                    break;
                case 5:
                    {
                        bHandled = true;
                        int nInstantIndex;
                        double dYellowLinePos;
                        GetTimeArea(out nInstantIndex, out dYellowLinePos);
                        foreach (DisplayControl itemControl in m_lstBarControl)
                        {
                            itemControl.SetTimeArea(nInstantIndex, dYellowLinePos);
                        }
                        Refresh();
                    }
                    break;
            }
            return bHandled;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
            
        }

        /// <summary>
        /// Query ID 0 returns one SignalInfo per control in list order, including the controls
        /// built without a signal; other IDs are unhandled.
        /// </summary>
        public override bool Query(QueryCommand querycmd)
        {
            bool bHandled = false;
            switch (querycmd.m_OperateID)
            {
                case 0:
                    {
                        bHandled = true;
                        querycmd.m_wParam = m_lstBarControl.Select(s => new SignalInfo(s.GetSignal())).ToList();
                    }
                    break;
            }
            return bHandled;
        }

        /// <summary>
        /// Base cleanup runs first, then each control is unsubscribed and disposed.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            RemoveAllControllers();
        }

        /// <summary>
        /// After the base call, every control gets m_CurrentStyle and the parent's border brush
        /// again before the repaint.
        /// </summary>
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);
            foreach (DisplayControl barControl in m_lstBarControl)
            {
                barControl.ChangeStyle(m_CurrentStyle, GetCurrentBorderBrush());
            }
            Refresh();
        }

        /// <summary>
        /// Same propagation as SetStyleParam after the base reset.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            foreach (DisplayControl barControl in m_lstBarControl)
            {
                barControl.ChangeStyle(m_CurrentStyle, GetCurrentBorderBrush());
            }
            Refresh();
        }

        /// <summary>
        /// Hit test limited to the current page; the first control in list order that contains the
        /// point wins, and null means no hit.
        /// </summary>
        private DisplayControl FindMouseDownBarControl(Point point)
        {
            DisplayControl control = null;
            foreach (DisplayControl barControl in m_lstBarControl)
            {
                bool bMouseContain = barControl.GetPageIndex() == m_MultiBarParam.m_CurrentPageIndex && barControl.IsContainThePoint(point);
                if (bMouseContain)
                {
                    control = barControl;
                    break;
                }
            }
            return control;
        }

        /// <summary>
        /// Selection is exclusive: all controls are cleared first, so clicking empty space leaves
        /// none selected. The click is always reported as handled.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            foreach (DisplayControl barControl in m_lstBarControl)
            {
                barControl.SetSelected(false);
            }
            DisplayControl control = FindMouseDownBarControl(point);
            if (control != null)
            {
                control.SetSelected(true);
            }
            Refresh();
            return true;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Builds the preview image path under the base directory's ZHY folder with a localized
        /// subfolder; index is 1-based. Channel and detection types share .png files named by
        /// number, the three non-detection types use .jpg files prefixed C, H or B, and any other
        /// type yields an empty path.
        /// </summary>
        private string GetImagePath(DisplayDataType displayDataType, int index)
        {
            string sPath = Path.Combine(Utility.BaseDir, "ZHY");
            string imagePath = "";
            switch (displayDataType)
            {
                case DisplayDataType.ShuCaiChnValue:
                case DisplayDataType.JianCeDamageData:
                case DisplayDataType.JianCeSumdamageData:
                case DisplayDataType.JianCeStatValue:
                    {
                        imagePath = Path.Combine(sPath, MultiLanguage.GetText(36043), index.ToString() + ".png");
                    }
                    break;
                case DisplayDataType.FeiJianCeCValue:
                    {
                        imagePath = Path.Combine(sPath, MultiLanguage.GetText(36044), "C" + index.ToString() + ".jpg");
                    }
                    break;
                case DisplayDataType.FeiJianCeHValue:
                    {
                        imagePath = Path.Combine(sPath, MultiLanguage.GetText(36045), "H" + index.ToString() + ".jpg");
                    }
                    break;
                case DisplayDataType.FeiJianCeBValue:
                    {
                        imagePath = Path.Combine(sPath, MultiLanguage.GetText(36046), "B" + index.ToString() + ".jpg");
                    }
                    break;
            }
            return imagePath;
        }

        /// <summary>
        /// Opens a modal image preview for the double-clicked control. The image number is the
        /// control's position among all controls of its data type, across all pages, plus one, so
        /// the third statistic bar opens 3.png.
        /// </summary>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            DisplayControl control = FindMouseDownBarControl(point);
            if (control != null)
            {
                List<DisplayControl> lst = GetDisplayControl(control.GetDisplayDataType());
                if (lst.Count > 0)
                {
                    int index = lst.IndexOf(control);
                    if (index != -1)
                    {
                        // Owner is the WPF main window so the dialog stays in front of it while
                        // ShowDialog blocks.
                        ChannelPreview win = new ChannelPreview();
                        win.Owner = System.Windows.Application.Current.MainWindow;
                        win.LoadImage(GetImagePath(control.GetDisplayDataType(), index + 1));
                        win.ShowDialog();
                    }                    
                } 
            }
            return true;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Direct repaint on the calling thread, for code already running on the parent's thread.
        /// </summary>
        void Refresh()
        {
            if (m_Parent != null)
            {
                m_Parent.Refresh();
            }
        }

        /// <summary>
        /// Handler for each control's Refresh event; marshals through the parent's Invoke so the
        /// repaint runs on the parent's thread.
        /// </summary>
        private void barControl_Refresh()
        {
            if (m_Parent != null)
            {
                m_Parent.Invoke(new Action(() =>
                {
                    Refresh();
                }));
            }
        }

        /// <summary>
        /// Returns a new Font on every call; callers own it and dispose it.
        /// </summary>
        private Font GetTitleFont()
        {
            return new Font(m_CurrentStyle.FontTitle.FontFamily, 15f);
        }

        /// <summary>
        /// Falls back to 100 pixels when no parent is attached so the layout maths still has a
        /// size.
        /// </summary>
        private int GetParentWidth()
        {
            if (m_Parent != null)
            {
                return (m_Parent as MultiBarControl).Width;
            }
            return 100;
        }

        private int GetParentHeight()
        {
            if (m_Parent != null)
            {
                return (m_Parent as MultiBarControl).Height;
            }
            return 100;
        }

        /// <summary>
        /// Computes positions for the title, the alarm tip and every layout rectangle from the
        /// parent's size. Rows stack downward; within a row, columns are spread so the leftover
        /// width is shared equally between them.
        /// </summary>
        private void CalLayOutMgr_LocaltionAndSize()
        {
            int nParentHeight = GetParentHeight();
            int nParentWidth = GetParentWidth();
            // The 1x1 bitmap only supplies a Graphics object for measuring text.
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics graph = Graphics.FromImage(bitmap);
            Font font = GetTitleFont();
            SizeF size = graph.MeasureString(m_LayOutMgr.m_LayOutName, font);
            Point location = new Point(5, 5);
            m_LayOutMgr.m_LayOutNameLocation = location;
            // The tip is right-aligned with a 20-pixel margin using the width of the page-0 tip
            // text, so its position is fixed for every page.
            string sAlarmTipInfo = LayOutMgr.GetAlarmTipInfo(0);
            SizeF sizeAlarm = graph.MeasureString(sAlarmTipInfo, font);
            Point alarmLocaltion = new Point(nParentWidth - 20 - (int)sizeAlarm.Width, 5);
            m_LayOutMgr.m_AlarmTipInfoLocation = alarmLocaltion;
            font.Dispose();
            font = null;

            // The first row begins 10 pixels below the title's measured height.
            float fYAxis = location.Y + size.Height + 10;
            List<RowItem> lstRowItem = m_LayOutMgr.m_lstRowItem;
            for (int i = 0; i < lstRowItem.Count; i++)
            {
                RowItem item = lstRowItem[i];
                List<ColumnItem> lstColumnItem = item.m_lstColumnItem;
                // Leftover width: parent width minus 10-pixel margins on both sides, minus each
                // area's width and a 5-pixel gap between areas of the same column.
                int nParentWidthBackup = nParentWidth - 10 * 2;
                for (int j = 0; j < lstColumnItem.Count; j++)
                {
                    int nAreaCount = lstColumnItem[j].AreaCount;
                    for (int k = 0; k < nAreaCount; k++)
                    {
                        nParentWidthBackup -= lstColumnItem[j].m_lstArea[k].m_AreaWidth;
                        if (k != nAreaCount - 1)
                        {
                            nParentWidthBackup -= 5;
                        }
                    }
                }
                // Leftover width is split across the gaps between columns, at least 10 pixels
                // each. Example: width 800 and three one-area columns 100 wide leave 780 - 300 =
                // 480, so each gap is 240 and the columns start at x = 10, 350 and 690.
                int nDivWidth = nParentWidthBackup / (lstColumnItem.Count - 1);
                if (nDivWidth < 10)
                {
                    nDivWidth = 10;
                }
                int fXAxis = 10;
                for (int j = 0; j < lstColumnItem.Count; j++)
                {
                    int nAreaCount = lstColumnItem[j].AreaCount;
                    List<ControlArea> lstArea = lstColumnItem[j].m_lstArea;
                    for (int k = 0; k < nAreaCount; k++)
                    {
                        ControlArea area = lstArea[k];
                        // Rectangles inside an area stack vertically with 5-pixel gaps, all at the
                        // area's x.
                        List<System.Drawing.Rectangle> lstRect = area.m_lstRect;
                        float fItemYAxis = fYAxis;
                        for (int l = 0; l < lstRect.Count; l++)
                        {
                            System.Drawing.Rectangle rect = lstRect[l];
                            rect.X = fXAxis;
                            rect.Y = (int)fItemYAxis;
                            // Rectangle is a value type, so the changed copy must be written back
                            // or the move is lost.
                            lstRect[l] = rect;
                            fItemYAxis += rect.Height;
                            if (l != lstRect.Count - 1)
                            {
                                fItemYAxis += 5;
                            }
                        }
                        lstArea[k] = area;
                        // The next area of the same column sits 5 pixels further right; after the
                        // column's last area the column gap is added instead.
                        fXAxis += area.m_AreaWidth;
                        if (k != nAreaCount - 1)
                        {
                            fXAxis += 5;
                        }
                    }
                    fXAxis += nDivWidth;
                }
                // The next row starts 10 pixels below the tallest column of this row.
                fYAxis += ColumnItem.GetMaxHeight(lstColumnItem) + 10;
            }
        }

        /// <summary>
        /// Gives each control the rectangle at its slot: on every page the rectangles are walked in
        /// row, column, area order and paired with that page's controls in list order. Controls
        /// past the last rectangle keep their old bounds, and surplus rectangles stay empty.
        /// </summary>
        private void SetBarControl_LocaltionAndSize()
        {
            int nMaxPageIndex = GetBarControlMaxPageIndex();
            for (int pageIndex = 0; pageIndex <= nMaxPageIndex; pageIndex++)
            {
                List<DisplayControl> lstBarControl = m_lstBarControl.Where(s => s.GetPageIndex() == pageIndex).ToList();
                int nIndex = 0;
                List<RowItem> lstRowItem = m_LayOutMgr.m_lstRowItem;
                for (int j = 0; j < lstRowItem.Count; j++)
                {
                    List<ColumnItem> lstColumnItem = lstRowItem[j].m_lstColumnItem;
                    for (int k = 0; k < lstColumnItem.Count; k++)
                    {
                        int nAreaCount = lstColumnItem[k].AreaCount;
                        for (int l = 0; l < nAreaCount; l++)
                        {
                            ControlArea area = lstColumnItem[k].m_lstArea[l];
                            for (int m = 0; m < area.m_lstRect.Count; m++)
                            {
                                if (lstBarControl.Count > nIndex)
                                {
                                    DisplayControl barControl = lstBarControl[nIndex];
                                    barControl.ChangeLocaltionAndSize(area.m_lstRect[m]);
                                }                                
                                // The slot counter advances even when no control is left, so each
                                // slot stays tied to its rectangle.
                                nIndex++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Black is the fallback border brush when no parent exists.
        /// </summary>
        private Brush GetCurrentBorderBrush()
        {
            if (m_Parent == null)
            {
                return System.Drawing.Brushes.Black;
            }
            return (m_Parent as MultiBarControl).GetCurrentBorderBrush();
        }

        /// <summary>
        /// First control whose Signal compares equal; used to keep one signal from getting two
        /// controls.
        /// </summary>
        private DisplayControl FindBarControl(Signal signal)
        {
            DisplayControl barControl = m_lstBarControl.Where(s => s.GetSignal() == signal).FirstOrDefault();
            return barControl;
        }

        /// <summary>
        /// Assigns pages by list position. With 12 per screen, the thirteenth control (index 12)
        /// lands on page 1 at slot 0.
        /// </summary>
        private void ResetPageIndexAndBarControlIndex()
        {
            int nPerCount = m_LayOutMgr.GetScreenMaxCount();
            for (int i = 0; i < m_lstBarControl.Count; i++)
            {
                DisplayControl control = m_lstBarControl[i];
                int nPageIndex = i / nPerCount;
                int nIndexOfPage = i % nPerCount;
                control.SetPageIndex(nPageIndex);
                control.SetIndexInThePage(nIndexOfPage);
            }
        }

        /// <summary>
        /// Returns 0 when the list is empty, so at least one page is always reported.
        /// </summary>
        private int GetBarControlMaxPageIndex()
        {
            int nMaxPageIndex = 0;
            foreach (DisplayControl control in m_lstBarControl)
            {
                int nPageIndex = control.GetPageIndex();
                if (nPageIndex > nMaxPageIndex)
                {
                    nMaxPageIndex = nPageIndex;
                }
            }
            return nMaxPageIndex;
        }

        /// <summary>
        /// Page count is the highest page index plus one; if the current page no longer exists the
        /// view returns to page 0, which also refreshes the alarm tip.
        /// </summary>
        private void ChangePageParam()
        {
            int nMaxPageIndex = GetBarControlMaxPageIndex();
            m_MultiBarParam.ChangePageMaxCount(nMaxPageIndex + 1);
            if (m_MultiBarParam.m_CurrentPageIndex > nMaxPageIndex)
            {
                ChangeCurrentPageIndex(0);
            }
        }

        /// <summary>
        /// Returns zeros when no parent is attached.
        /// </summary>
        private void GetTimeArea(out int instantIndex, out double yellowLinePos)
        {
            instantIndex = 0;
            yellowLinePos = 0;
            if (m_Parent != null)
            {
                PreviewInfo info = (m_Parent as MultiBarControl).GetPreviewInfo();
                instantIndex = info.InstantIndex;
                yellowLinePos = info.YellowLinePos;
            }
        }

        /// <summary>
        /// Adds one control per entry of the eight parallel lists. Any null list, an empty signal
        /// list or a count mismatch rejects the whole batch without changing anything.
        /// </summary>
        private void AddController(
            List<DisplayDataType> lstDisplayDataType,
            List<DisplayType> lstDisplayType, 
            List<Signal> lstSignal, 
            List<string> lstRunSerial, 
            List<string> lstDisplayString, 
            List<bool> lstIsVisible,
            List<SolidBrush> lstForceBrush,
            List<bool> lstIsRotateSignal
            )
        {
            if (lstSignal == null ||
                lstRunSerial == null ||
                lstDisplayString == null ||
                lstDisplayType == null ||
                lstIsVisible == null ||
                lstDisplayDataType == null ||
                lstForceBrush == null ||
                lstIsRotateSignal == null ||
                lstSignal.Count == 0 ||
                lstSignal.Count != lstRunSerial.Count ||
                lstSignal.Count != lstDisplayString.Count ||
                lstSignal.Count != lstDisplayType.Count ||
                lstSignal.Count != lstIsVisible.Count ||
                lstSignal.Count != lstDisplayDataType.Count ||
                lstSignal.Count != lstForceBrush.Count ||
                lstSignal.Count != lstIsRotateSignal.Count)
            {
                return;
            }
            int nInstantIndex;
            double dYellowLinePos;
            // The time area is read once so every new control starts at the same preview position.
            GetTimeArea(out nInstantIndex, out dYellowLinePos);
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal signal = lstSignal[i];
                string sRunSerial = lstRunSerial[i];
                bool bAdd = false;
                // Entries without a signal always create a control; an entry whose signal already
                // has a control is skipped, so no signal is shown twice.
                if (signal == null)
                {
                    bAdd = true;
                }
                else
                {
                    DisplayControl barControl = FindBarControl(signal);
                    if (barControl == null)
                    {
                        bAdd = true;
                    }
                }
                if (bAdd)
                {
                    float fAlarm1;
                    float fAlarm2;
                    // Limits come from GetBarAlarmValue, the same source
                    // ChangeBarControlAlarmLevel uses on later changes.
                    m_MultiBarParam.GetBarAlarmValue(out fAlarm1, out fAlarm2);
                    DisplayControl barControl = new DisplayControl(
                            lstDisplayType[i],
                            lstDisplayDataType[i],
                            signal,
                            lstDisplayString[i],
                            sRunSerial,
                            m_CurrentStyle,
                            GetCurrentBorderBrush(),
                            fAlarm1,
                            fAlarm2,
                            nInstantIndex,
                            dYellowLinePos,
                            lstIsVisible[i],
                            lstForceBrush[i],
                            lstIsRotateSignal[i]
                        );
                    // Lets the control request a repaint; RemoveController unsubscribes this
                    // handler before disposal.
                    barControl.Refresh += new Action(barControl_Refresh);
                    m_lstBarControl.Add(barControl);
                }
            }
            // Pages, page count and rectangles are redone once for the whole batch.
            ResetPageIndexAndBarControlIndex();
            ChangePageParam();
            SetBarControl_LocaltionAndSize();
        }

        /// <summary>
        /// Single-entry form of the batch method with the same duplicate rule; it re-pages and
        /// re-places only when a control was actually added.
        /// </summary>
        private void AddController(DisplayType displayType, DisplayDataType displayDataType, Signal signal, string runSerial, string displayString, bool isVisible, SolidBrush forceBrush, bool isRotateSignal)
        {
            bool bAdd = false;
            if (signal == null)
            {
                bAdd = true;
            }
            else
            {
                DisplayControl control = FindBarControl(signal);
                if (control == null)
                {
                    bAdd = true;
                }
            }
            if (bAdd)
            {
                int nInstantIndex;
                double dYellowLinePos;
                GetTimeArea(out nInstantIndex, out dYellowLinePos);
                float fAlarm1;
                float fAlarm2;
                m_MultiBarParam.GetBarAlarmValue(out fAlarm1, out fAlarm2);
                DisplayControl barControl = new DisplayControl(
                            displayType,
                            displayDataType,
                            signal,
                            displayString,
                            runSerial,
                            m_CurrentStyle,
                            GetCurrentBorderBrush(),
                            fAlarm1,
                            fAlarm2,
                            nInstantIndex,
                            dYellowLinePos,
                            isVisible,
                            forceBrush,
                            isRotateSignal
                        );
                barControl.Refresh += new Action(barControl_Refresh);
                m_lstBarControl.Add(barControl);
                ResetPageIndexAndBarControlIndex();
                ChangePageParam();
                SetBarControl_LocaltionAndSize();
            }
        }

        /// <summary>
        /// Does nothing when no control shows the signal.
        /// </summary>
        private void RemoveController(Signal signal)
        {
            DisplayControl control = FindBarControl(signal);
            if (control != null)
            {
                RemoveController(control);
            }
        }

        private void RemoveController(DisplayControl barControl)
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in AddController.
            barControl.Refresh -= new Action(barControl_Refresh);
            barControl.Dispose();
            m_lstBarControl.Remove(barControl);
            // Every removal re-pages and re-places the remaining controls so their page slots stay
            // contiguous.
            ResetPageIndexAndBarControlIndex();
            ChangePageParam();
            SetBarControl_LocaltionAndSize();
        }

        private void RemoveAllControllers()
        {
            // Removes the first control until the list is empty; each removal re-pages the rest.
            while (m_lstBarControl.Count > 0)
            {
                DisplayControl control = m_lstBarControl[0];
                RemoveController(control);
            }
        }

        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            
        }

        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            
        }

        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// 改变当前显示的页索引号
        /// </summary>
        /// <param name="pageIndex">页索引号</param>
        public void ChangeCurrentPageIndex(int pageIndex)
        {
            // The alarm tip depends on the current page, so it is recomputed before repainting.
            m_MultiBarParam.ChangeCurrentPageIndex(pageIndex);
            SetAlarmTipInfo();
            Refresh();
        }

        /// <summary>
        /// 切换检测模式
        /// </summary>
        public void ChangeJianCeMode(JianCeMode jianCeMode)
        {
            // The layout type is derived from the mode, so the manager switches layout and all
            // controls are rebuilt.
            m_MultiBarParam.m_JianCeMode = jianCeMode;
            m_LayOutMgr.ChangeLayOut(m_MultiBarParam.GetLayOutType());
            ReLoadLayOut();
        }

        /// <summary>
        /// 切换非检测模式的数据类型
        /// </summary>
        public void ChangeFeiJianCeModeDataType(FeiJianCeDataType dataType)
        {
            // The layout type also depends on this data type, so the same switch and full rebuild
            // follow.
            m_MultiBarParam.m_FeiJianCeModeDataType = dataType;
            m_LayOutMgr.ChangeLayOut(m_MultiBarParam.GetLayOutType());
            ReLoadLayOut();
        }

        /// <summary>
        /// Fills the caller's list with signals from the online query filtered by type code 1;
        /// SetParam must have stored the query first.
        /// </summary>
        public void GetAllTimeSignal(ref List<Signal> lstSignal)
        {
            List<int> lstType = new List<int>() { 1 };
            m_IOnLineQuery.FindSignal(lstType, ref lstSignal, true, false);
        }

        /// <summary>
        /// 改变报警值1
        /// </summary>
        /// <param name="alarm1">报警值1</param>
        public void ChangeAlarm1(float alarm1)
        {            
            // Stores the value and pushes the recomputed limits to the bar controls.
            m_MultiBarParam.m_Alarm1 = alarm1;
            ChangeBarControlAlarmLevel();
        }

        /// <summary>
        /// 改变报警值2
        /// </summary>
        /// <param name="alarm2">报警值2</param>
        public void ChangeAlarm2(float alarm2)
        {
            // Same update path as ChangeAlarm1 for the second limit.
            m_MultiBarParam.m_Alarm2 = alarm2;
            ChangeBarControlAlarmLevel();
        }

        public void ChangeJingZaiValue(float jingZaiValue)
        {
            // Stores the value and recomputes bar limits through GetBarAlarmValue, like the alarm
            // setters.
            m_MultiBarParam.m_JingZaiValue = jingZaiValue;
            ChangeBarControlAlarmLevel();
        }

        /// <summary>
        /// Only Bar controls get the new limits; digital controls keep those given at creation.
        /// </summary>
        private void ChangeBarControlAlarmLevel()
        {
            float fAlarm1;
            float fAlarm2;
            m_MultiBarParam.GetBarAlarmValue(out fAlarm1, out fAlarm2);
            List<DisplayControl> lstDisplayControl = GetDisplayControl(DisplayType.Bar);
            foreach (DisplayControl itemControl in lstDisplayControl)
            {
                itemControl.SetAlarmLevel(fAlarm1, fAlarm2);
            }
            Refresh();
        }
    }
}
