/*
 * Keeps a WPF panel of cursor, statistic and annotation controls in step with one Chat object, and
 * sends the user's changes back to it. SetChat binds the Chat and subscribes to its active-line
 * change; that event and the Loaded handler both run SetCurStatTypes, which re-reads which cursor
 * radio buttons are visible and checked and which statistic boxes are ticked. Reads go through the
 * shared qCmd: each QueryCmd call overwrites its m_wParam, so every result is read right after its
 * own query. Writes go through SendCmd, often followed by a REFRESH command, from handlers that
 * AddEvents attaches and DeleteEvents removes. Most boxes listen on Checked and Unchecked rather
 * than Click, so setting IsChecked from code also sends the value back. Visibility of the optional
 * boxes and panels comes from MiddleData flags, an ini file and Chat queries, and it has to be set
 * before the loops that only look at visible boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Display;
using FenbeVel;
using ProjectChat;

namespace ViewControl
{
    /// <summary>
    /// 基本的光标功能
    /// </summary>
    public partial class CommonCurStat : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// 光标类型枚举
        /// </summary>
        public enum CursorType
        {
            /// <summary>
            /// 无光标
            /// </summary>
            None,

            /// <summary>
            /// 单光标
            /// </summary>
            Single,

            /// <summary>
            /// 双光标
            /// </summary>
            Double,

            /// <summary>
            /// 3光标
            /// </summary>
            Three,

            /// <summary>
            /// 4光标
            /// </summary>
            Four,

            /// <summary>
            /// DBL光标
            /// </summary>
            DBL,

            /// <summary>
            /// Peak光标
            /// </summary>
            Peak,

            /// <summary>
            /// Negative光标
            /// </summary>
            Negative,

            /// <summary>
            /// Side光标
            /// </summary>
            Side,
        }

        /// <summary>
        /// 当前chat
        /// </summary>
        private Chat ccsChat = null;

        /// <summary>
        /// 是否正在全选
        /// </summary>
        private bool isAll;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CommonCurStat()
        {
            // Builds the named controls. No handlers are attached here, so until AddEvents runs,
            // changing a box or pressing a button sends nothing to the Chat, and a load does not
            // trigger the initial sync.
            InitializeComponent();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The handler is removed before the reference is dropped. Otherwise the Chat would
            // keep this control alive through its event and go on calling SetCurStatTypes on it
            // after disposal.
            if (ccsChat != null)
            {
                ccsChat.ChangeParamOnActiveLineChange -= new EventHandler<EventArgs>(m_Chat_ChangeParamOnActiveLineChange);
            }
            // With ccsChat null, every handler and query method here returns at its null check.
            // The UI handlers wired by AddEvents stay attached; only DeleteEvents removes them.
            this.ccsChat = null;
            qCmd = null;
        }

        /// <summary>
        /// 设置chat
        /// </summary>
        /// <param name="chat"></param>
        public void SetChat(Chat chat)
        {
            // Unsubscribing from the previous Chat first leaves exactly one subscription when
            // switching. A newly created delegate with the same target and method compares equal,
            // so the removal works. Passing the same Chat twice removes and re-adds it, which
            // still leaves one subscription.
            if (ccsChat != null)
            {
                ccsChat.ChangeParamOnActiveLineChange -= new EventHandler<EventArgs>(m_Chat_ChangeParamOnActiveLineChange);
            }
            // The argument is dereferenced right after it is stored, so it must not be null;
            // Dispose is the method here that sets ccsChat to null.
            ccsChat = chat;
            ccsChat.ChangeParamOnActiveLineChange += new EventHandler<EventArgs>(m_Chat_ChangeParamOnActiveLineChange);
        }

        /// <summary>
        /// 接受改变激活通道的请求时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_Chat_ChangeParamOnActiveLineChange(object sender, EventArgs e)
        {
            // The whole cursor and statistic state is re-read, because the cursor list depends on
            // the signal type that CheckShowHideCursor queries, and the statistic selection is
            // read per query as well.
            SetCurStatTypes();
        }

        /// <summary>
        /// 设置光标及统计类型
        /// </summary>
        public void SetCurStatTypes()
        {
            // The order matters. Radio button visibility is set before one of them is checked.
            // SetStatTypes ends in SetStatAll, which only counts boxes that are visible at that
            // moment.
            CheckShowHideCursor();
            SetCursorType();
            SetStatTypes();            
        }

        /// <summary>
        /// 另设显示程序的QueryCommand，避免因Chat中command已经被占用，而使传入参数丢失
        /// </summary>
        private QueryCommand qCmd = new QueryCommand(2);

        /// <summary>
        /// 检查是否显示和隐藏光标
        /// </summary>
        private void CheckShowHideCursor()
        {
            if (ccsChat == null)
            {
                return;
            }

            List<CURSOR_TYPE> lstCursor;
            // QUERY_SIGNAL_TYPE returns two integers, in m_wParam and m_lParam, and both are
            // needed to pick the supported cursor list. This query leaves m_nLineIndex as the last
            // caller set it, for example -1 after CheckShowThreshold or CheckCycleVisibility.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_SIGNAL_TYPE, null, null))
            {
                lstCursor = CURSOR.GetSignalSupportCursorType((int)qCmd.m_wParam, (int)qCmd.m_lParam);
            }
            else
            {
                // A failed query yields an empty list, which ChangeCursor turns into every cursor
                // radio button collapsed.
                lstCursor = new List<CURSOR_TYPE>();
            }

            ChangeCursor(lstCursor);
        }

        /// <summary>
        /// 设置光标类型
        /// </summary>
        private void SetCursorType()
        {
            if (ccsChat == null)
            {
                return;
            }

            // The cast below unboxes m_wParam, so the query has to leave a CURSOR_TYPE value (or
            // its underlying integer) there.
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_CURSOR_TYPE, null, null);

            // A type with no case here leaves every radio button as it was. If AddEvents has run,
            // checking a radio that was not already checked raises Checked, and
            // commonCursor_Checked then sends that same type back to the Chat with a refresh.
            switch ((CURSOR_TYPE)qCmd.m_wParam)
            {
                case CURSOR_TYPE.CURSOR_TYPE_NONE:
                    noneCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                    singleCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                    doubleCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_THREE:
                    threeCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_DBL:
                    DBLCursor.IsChecked = true;
                    // DBL and side-frequency modes each have a count box. Its count is read back
                    // here only when that mode is the current one; the side-frequency branch below
                    // does the same.
                    QueryHarmonicCursorCount();
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                    fourCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                    peakCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                    negativeCursor.IsChecked = true;
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                    {
                        sideCursor.IsChecked = true;
                        QuerySideFreqCursorMaxCount();
                        break;
                    }
            }
        }

        /// <summary>
        /// 设置统计类型
        /// </summary>
        private void SetStatTypes()
        {
            if (ccsChat == null)
            {
                return;
            }

            // The answer is a bool array indexed by STAT_ITEM values. It must be long enough for
            // every index read below, or the lookup throws.
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_CURRENT_TOW_STAT_ITEM, null, null);
            bool[] bAiItem = qCmd.m_wParam as bool[];
            // A null or non bool[] answer ends the method here, so the peak count, the peak list
            // box and cbkAll are then left untouched as well.
            if (bAiItem == null)
            {
                return;
            }

            // cbkTotal's visibility chooses between two box layouts. ShowHideStat collapses it,
            // which selects this fuller branch of sixteen items; the other branch sets eight
            // items, including total, SINAD and sound.
            if (cbkTotal.Visibility == Visibility.Collapsed)
            {
                // Each assignment that changes a box raises Checked or Unchecked. With AddEvents
                // wired, StatInfo_Click then sends that item back to the Chat and refreshes, once
                // per changed box.
                cbkMax.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_MAX];
                cbkMin.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_MIN];
                cbkAvg.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_AVE];
                cbkValidate.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_VIR];
                cbkPian.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SKEWNESS];
                cbkPeak.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_VIR1];
                cbkvadsmooth.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_CREST];
                cbkArea.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_AREA];
                cbkSpeed.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SPEED];
                cbkPress.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_COMPOSE_STRESS];
                cbkCoief.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_OFFSETCOIEF];
                cbkSameHy1.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SAMEAVE1];
                cbkSameHy2.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SAMEAVE2];
                cbkSameHy3.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SAMEAVE3];
                cbkPSP.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_PSP];
                cbkToStat.IsChecked = bAiItem[(int)STAT_ITEM.STAT_TTEM_TWOSTAT];
            }
            else
            {
                // This branch leaves the other boxes, such as cbkPian and cbkArea, in whatever
                // state they already had.
                cbkMax.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_MAX];
                cbkMin.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_MIN];
                cbkAvg.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_AVE];
                cbkValidate.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_VIR];
                cbkTotal.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_TOTAL_VALUE];
                cbkSinAD.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SINAD];
                cbkSpeed.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SPEED];
                cbkSound.IsChecked = bAiItem[(int)STAT_ITEM.STAT_ITEM_SOUND];
            }

            // Each query overwrites qCmd. That is why bAiItem was taken out first, and why each
            // result is read before the next QueryCmd.
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_PEAK_LIST_ITEM_QTY, null, null);
            // Convert.ToInt32 turns a null answer into 0. If the box raises ValueChanged for this
            // assignment, PeakCount_ValueChanged writes the value back.
            nrPeakCount.Value = Convert.ToInt32(qCmd.m_wParam);

            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_PEAK_LIST_VISIBLE, null, null);
            // Convert.ToBoolean maps null to false, so a missing answer unticks the peak list box.
            cbkPeakList.IsChecked = Convert.ToBoolean(qCmd.m_wParam);

            // SetValleyVisibility dereferences ccsChat without its own check; on this path the
            // null return at the top of this method covers it.
            SetValleyVisibility();
            bAiItem = null;
            // Runs last so that cbkAll reflects every box set above.
            SetStatAll();
        }

        /// <summary>
        /// 根据包含的信号类型，改变光标可用菜单
        /// </summary>
        /// <param name="lstCursor"></param>
        private void ChangeCursor(List<CURSOR_TYPE> lstCursor)
        {
            // Everything is collapsed first and only the listed types are shown again, so any type
            // absent from the list ends up hidden. Example: a list of NONE, SINGLE and DOUBLE
            // leaves three radio buttons visible and six collapsed. A duplicate only repeats an
            // assignment.
            noneCursor.Visibility = Visibility.Collapsed;
            singleCursor.Visibility = Visibility.Collapsed;
            doubleCursor.Visibility = Visibility.Collapsed;
            threeCursor.Visibility = Visibility.Collapsed;
            fourCursor.Visibility = Visibility.Collapsed;
            DBLCursor.Visibility = Visibility.Collapsed;
            peakCursor.Visibility = Visibility.Collapsed;
            negativeCursor.Visibility = Visibility.Collapsed;
            sideCursor.Visibility = Visibility.Collapsed;
            for (int i = 0; i < lstCursor.Count; i++)
            {
                // IsChecked is not touched here, so a checked radio can end up hidden.
                // SetCursorType, which runs next in SetCurStatTypes, then checks the one matching
                // the Chat's current type.
                switch (lstCursor[i])
                {
                    case CURSOR_TYPE.CURSOR_TYPE_NONE:
                        noneCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
                        singleCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_DOUBLE:
                        doubleCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_THREE:
                        threeCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_FOUR:
                        fourCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_DBL:
                        DBLCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                        peakCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
                        negativeCursor.Visibility = Visibility.Visible;
                        break;
                    case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                        sideCursor.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// 根据相应的条件显示或隐藏统计指标
        /// </summary>
        public void ShowHideStat()
        {
            // Collapsing cbkTotal here makes SetStatTypes take its first branch on later calls,
            // unless something else makes cbkTotal visible again.
            cbkTotal.Visibility = Visibility.Collapsed;
            // Each optional box follows one MiddleData flag, shown when true and collapsed when
            // false. The flags are read at call time, so this must be called again after they
            // change.
            if (MiddleData.m_bCalArea)
            {
                cbkArea.Visibility = Visibility.Visible;
            }
            else
            {
                cbkArea.Visibility = Visibility.Collapsed;
            }

            if (MiddleData.m_bCalSpeed)
            {
                cbkSpeed.Visibility = Visibility.Visible;
            }
            else
            {
                cbkSpeed.Visibility = Visibility.Collapsed;
            }

            if (MiddleData.m_bCalSound)
            {
                cbkSound.Visibility = Visibility.Visible;
            }
            else
            {
                cbkSound.Visibility = Visibility.Collapsed;
            }

            if (MiddleData.m_bShowStatTowStatDeal)
            {
                cbkToStat.Visibility = Visibility.Visible;
            }
            else
            {
                cbkToStat.Visibility = Visibility.Collapsed;
            }

            if (MiddleData.m_bComposeStress)
            {
                cbkPress.Visibility = Visibility.Visible;
            }
            else
            {
                cbkPress.Visibility = Visibility.Collapsed;
            }

            // One flag controls four boxes together: the offset coefficient box and the three
            // SameHy boxes.
            if (MiddleData.m_bEvnolinUniversity)
            {
                cbkCoief.Visibility = Visibility.Visible;
                cbkSameHy1.Visibility = Visibility.Visible;
                cbkSameHy2.Visibility = Visibility.Visible;
                cbkSameHy3.Visibility = Visibility.Visible;
            }
            else
            {
                cbkCoief.Visibility = Visibility.Collapsed;
                cbkSameHy1.Visibility = Visibility.Collapsed;
                cbkSameHy2.Visibility = Visibility.Collapsed;
                cbkSameHy3.Visibility = Visibility.Collapsed;
            }

            // These boxes are forced visible. cbkValidate is also set by SetCbkValidateVisibility,
            // so whichever of the two runs last decides it. cbkMax and cbkSinAD are not touched
            // here.
            cbkMin.Visibility = Visibility.Visible;
            cbkValidate.Visibility = Visibility.Visible;
            cbkAvg.Visibility = Visibility.Visible;
            cbkPian.Visibility = Visibility.Visible;
            cbkPeak.Visibility = Visibility.Visible;
            cbkvadsmooth.Visibility = Visibility.Visible;

            cbkPSP.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 设置SinAD显示或隐藏
        /// </summary>
        public void SetSinaDVisibility()
        {
            // This is separate from ShowHideStat, so the SINAD box follows its flag only when this
            // method is called.
            if (MiddleData.m_bShowStatSINAD)
            {
                cbkSinAD.Visibility = Visibility.Visible;
            }
            else
            {
                cbkSinAD.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置是否支持统计数据到处
        /// </summary>
        public void SetExportStatInfoVisibility()
        {
            // Only visibility is set here; the box's checked state is loaded by
            // SetExportStatInfoChecked when the control loads.
            if (MiddleData.m_bSupportStatInfoExport)
            {
                cbkExportStatInfo.Visibility = Visibility.Visible;
            }
            else
            {
                cbkExportStatInfo.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置读取期望值
        /// </summary>
        public void SetCbkValidateVisibility()
        {
            // ShowHideStat sets cbkValidate visible, so this must run after it for the flag to
            // take effect.
            if (MiddleData.m_bSupportAverageValidate)
            {
                cbkValidate.Visibility = Visibility.Visible;
            }
            else
            {
                cbkValidate.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        public void AddEvents()
        {
            // += does not check for an existing subscription, so calling AddEvents twice attaches
            // every handler twice and each change is then sent twice. The Loaded handler only runs
            // for loads that happen after this call.
            Loaded += new RoutedEventHandler(CommonCursor_Loaded);

            // All cursor radio buttons share one handler, which tells them apart by their Tag.
            noneCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            singleCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            doubleCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            threeCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            DBLCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            fourCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            peakCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            negativeCursor.Checked += new RoutedEventHandler(commonCursor_Checked);
            sideCursor.Checked += new RoutedEventHandler(commonCursor_Checked);

            btnAddNote.Click += new RoutedEventHandler(BtnClick_AddPosNote);
            btnDelNote.Click += new RoutedEventHandler(BtnClick_DelPosNote);
            btnAddLabel.Click += new RoutedEventHandler(BtnClick_AddLabelNote);
            btnDelLabel.Click += new RoutedEventHandler(BtnClick_DelLabelNote);
            nrDBL.ValueChanged += new RoutedEventHandler(nrDBL_ValueChanged);
            nrSide.ValueChanged += new RoutedEventHandler(nrSide_ValueChanged);

            // cbkAll and cbCycle listen to Click, which setting IsChecked from code does not
            // raise; that is why SetStatAll can set cbkAll without starting StatAll_Click. The
            // other boxes listen to Checked and Unchecked, so code that sets them also sends their
            // new state.
            cbkAll.Click += new RoutedEventHandler(StatAll_Click);
            cbkMax.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkMax.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkTotal.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkTotal.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkPeakList.Checked += new RoutedEventHandler(PeakList_Click);
            cbkPeakList.Unchecked += new RoutedEventHandler(PeakList_Click);
            cbkMin.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkMin.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkAvg.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkAvg.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkValidate.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkValidate.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkPian.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkPian.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkPeak.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkPeak.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkvadsmooth.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkvadsmooth.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkPSP.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkPSP.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkArea.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkArea.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkSpeed.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkSpeed.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkSound.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkSound.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkPress.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkPress.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkCoief.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkCoief.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkSameHy1.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkSameHy1.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkSameHy2.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkSameHy2.Unchecked += new RoutedEventHandler(StatInfo_Click);
            cbkSameHy3.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkSameHy3.Unchecked += new RoutedEventHandler(StatInfo_Click);
            nrPeakCount.ValueChanged += new RoutedEventHandler(PeakCount_ValueChanged);

            cbkChInfo.Checked += new RoutedEventHandler(cbkChInfo_Click);
            cbkChInfo.Unchecked += new RoutedEventHandler(cbkChInfo_Click);
            cbkShowRunName.Checked += new RoutedEventHandler(cbkShowRunName_Click);
            cbkShowRunName.Unchecked += new RoutedEventHandler(cbkShowRunName_Click);
            cbkShowUnit.Checked += new RoutedEventHandler(cbkShowUnit_Click);
            cbkShowUnit.Unchecked += new RoutedEventHandler(cbkShowUnit_Click);
            cbkShowDetail.Checked += new RoutedEventHandler(cbkShowDetail_Click);
            cbkShowDetail.Unchecked += new RoutedEventHandler(cbkShowDetail_Click);
            gridShowInfo.Checked += new RoutedEventHandler(gridShowInfo_Click);
            gridShowInfo.Unchecked += new RoutedEventHandler(gridShowInfo_Click);
            zeroShowInfo.Checked += new RoutedEventHandler(zeroShowInfo_Click);
            zeroShowInfo.Unchecked += new RoutedEventHandler(zeroShowInfo_Click);
            cbkSinAD.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkSinAD.Unchecked += new RoutedEventHandler(StatInfo_Click);

            cbRefSpec.Checked += new RoutedEventHandler(cbRefSpec_Click);
            cbRefSpec.Unchecked += new RoutedEventHandler(cbRefSpec_Click);
            btnRefSpecSetup.Click += new RoutedEventHandler(btnRefSpecSetup_Click);

            cbThreshold.Checked += new RoutedEventHandler(cbThreshold_Click);
            cbThreshold.Unchecked += new RoutedEventHandler(cbThreshold_Click);
            cbCycle.Click += new RoutedEventHandler(cbCycle_Click);
            btnThresholdSetup.Click += new RoutedEventHandler(btnThresholdSetup_Click);

            cbkToStat.Checked += new RoutedEventHandler(StatInfo_Click);
            cbkToStat.Unchecked += new RoutedEventHandler(StatInfo_Click);

            cbMarkCursor.Checked += new RoutedEventHandler(cbMarkCursor_Click);
            cbMarkCursor.Unchecked += new RoutedEventHandler(cbMarkCursor_Click);

            cbRefLine.Checked += new RoutedEventHandler(cbRefLine_Click);
            cbRefLine.Unchecked += new RoutedEventHandler(cbRefLine_Click);
            btnRefLineSetup.Click += new RoutedEventHandler(btnRefLineSetup_Click);

            cbkFzList.Checked += new RoutedEventHandler(FzList_Click);
            cbkFzList.Unchecked += new RoutedEventHandler(FzList_Click);
            // TextChanged passes a TextChangedEventArgs, which derives from RoutedEventArgs, so
            // Fz_ValueChanged can take it. It runs on every edit of the text.
            fzNum.TextChanged += new TextChangedEventHandler(Fz_ValueChanged);

            cbkValleyList.Checked += new RoutedEventHandler(ValleyList_Click);
            cbkValleyList.Unchecked += new RoutedEventHandler(ValleyList_Click);
            nrValleyCount.ValueChanged += new RoutedEventHandler(ValleyCount_ValueChanged);
            cbkExportStatInfo.Checked += new RoutedEventHandler(cbkExportStatInfo_Click);
            cbkExportStatInfo.Unchecked += new RoutedEventHandler(cbkExportStatInfo_Click);
        }

        /// <summary>
        /// 周期开关控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbCycle_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbCycle.IsChecked.Value;
            // Sends the new state with no refresh afterwards, unlike the statistic handlers.
            ccsChat.SendCmd(ChatCommand.SET_CYCLE_MODE, bChecked);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        public void DeleteEvents()
        {
            // Mirrors AddEvents. -= with a newly created delegate removes an equal handler, and
            // removing one that is not attached does nothing.
            Loaded -= new RoutedEventHandler(CommonCursor_Loaded);

            noneCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            singleCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            doubleCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            threeCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            DBLCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            fourCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            peakCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            negativeCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);
            sideCursor.Checked -= new RoutedEventHandler(commonCursor_Checked);

            btnAddNote.Click -= new RoutedEventHandler(BtnClick_AddPosNote);
            btnDelNote.Click -= new RoutedEventHandler(BtnClick_DelPosNote);
            btnAddLabel.Click -= new RoutedEventHandler(BtnClick_AddLabelNote);
            btnDelLabel.Click -= new RoutedEventHandler(BtnClick_DelLabelNote);
            nrDBL.ValueChanged -= new RoutedEventHandler(nrDBL_ValueChanged);
            nrSide.ValueChanged -= new RoutedEventHandler(nrSide_ValueChanged);

            cbkAll.Click -= new RoutedEventHandler(StatAll_Click);
            cbkMax.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkMax.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkTotal.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkTotal.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkPeakList.Checked -= new RoutedEventHandler(PeakList_Click);
            cbkPeakList.Unchecked -= new RoutedEventHandler(PeakList_Click);
            cbkValleyList.Checked -= new RoutedEventHandler(ValleyList_Click);
            cbkValleyList.Unchecked -= new RoutedEventHandler(ValleyList_Click);
            cbkMin.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkMin.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkAvg.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkAvg.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkValidate.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkValidate.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkPian.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkPian.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkPeak.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkPeak.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkvadsmooth.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkvadsmooth.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkPSP.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkPSP.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkArea.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkArea.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkSpeed.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkSpeed.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkSound.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkSound.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkPress.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkPress.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkCoief.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkCoief.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkSameHy1.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkSameHy1.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkSameHy2.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkSameHy2.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            cbkSameHy3.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkSameHy3.Unchecked -= new RoutedEventHandler(StatInfo_Click);
            nrPeakCount.ValueChanged -= new RoutedEventHandler(PeakCount_ValueChanged);

            cbkChInfo.Checked -= new RoutedEventHandler(cbkChInfo_Click);
            cbkChInfo.Unchecked -= new RoutedEventHandler(cbkChInfo_Click);
            cbkShowRunName.Checked -= new RoutedEventHandler(cbkShowRunName_Click);
            cbkShowRunName.Unchecked -= new RoutedEventHandler(cbkShowRunName_Click);
            cbkShowUnit.Checked -= new RoutedEventHandler(cbkShowUnit_Click);
            cbkShowUnit.Unchecked -= new RoutedEventHandler(cbkShowUnit_Click);
            cbkShowDetail.Checked -= new RoutedEventHandler(cbkShowDetail_Click);
            cbkShowDetail.Unchecked -= new RoutedEventHandler(cbkShowDetail_Click);
            gridShowInfo.Checked -= new RoutedEventHandler(gridShowInfo_Click);
            gridShowInfo.Unchecked -= new RoutedEventHandler(gridShowInfo_Click);
            zeroShowInfo.Checked -= new RoutedEventHandler(zeroShowInfo_Click);
            zeroShowInfo.Unchecked -= new RoutedEventHandler(zeroShowInfo_Click);
            cbkSinAD.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkSinAD.Unchecked -= new RoutedEventHandler(StatInfo_Click);

            cbRefSpec.Checked -= new RoutedEventHandler(cbRefSpec_Click);
            cbRefSpec.Unchecked -= new RoutedEventHandler(cbRefSpec_Click);
            btnRefSpecSetup.Click -= new RoutedEventHandler(btnRefSpecSetup_Click);

            cbThreshold.Checked -= new RoutedEventHandler(cbThreshold_Click);
            cbThreshold.Unchecked -= new RoutedEventHandler(cbThreshold_Click);
            cbCycle.Click -= new RoutedEventHandler(cbCycle_Click);
            btnThresholdSetup.Click -= new RoutedEventHandler(btnThresholdSetup_Click);

            cbkToStat.Checked -= new RoutedEventHandler(StatInfo_Click);
            cbkToStat.Unchecked -= new RoutedEventHandler(StatInfo_Click);

            cbMarkCursor.Checked -= new RoutedEventHandler(cbMarkCursor_Click);
            cbMarkCursor.Unchecked -= new RoutedEventHandler(cbMarkCursor_Click);

            cbRefLine.Checked -= new RoutedEventHandler(cbRefLine_Click);
            cbRefLine.Unchecked -= new RoutedEventHandler(cbRefLine_Click);
            btnRefLineSetup.Click -= new RoutedEventHandler(btnRefLineSetup_Click);


            cbkFzList.Checked -= new RoutedEventHandler(FzList_Click);
            cbkFzList.Unchecked -= new RoutedEventHandler(FzList_Click);
            this.fzNum.TextChanged -= new TextChangedEventHandler(Fz_ValueChanged);

            cbkValleyList.Checked -= new RoutedEventHandler(ValleyList_Click);
            cbkValleyList.Unchecked -= new RoutedEventHandler(ValleyList_Click);
            nrValleyCount.ValueChanged -= new RoutedEventHandler(ValleyCount_ValueChanged);
            cbkExportStatInfo.Checked -= new RoutedEventHandler(cbkExportStatInfo_Click);
            cbkExportStatInfo.Unchecked -= new RoutedEventHandler(cbkExportStatInfo_Click);
        }

        /// <summary>
        /// 光标控件失去焦点<br/>
        /// 该函数在 光标值改变和光标类型改变中被调用
        /// </summary>
        private void CurLostFocus()
        {
            if (ccsChat == null)
            {
                return;
            }
            // Every cursor type and count handler ends here, so the Chat redraws after the new
            // value has been sent.
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);           
        }

        /// <summary>
        /// 边带光标个数改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void nrSide_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            // The count is sent first and the refresh follows it, so the redraw uses the new
            // count.
            ccsChat.SendCmd(ChatCommand.SET_SIDEFREQ_HARMONIC_MAXQTY, nrSide.Value);
            CurLostFocus();
        }

        /// <summary>
        /// 查询频域分析的频率步进边带光标的个数
        /// </summary>
        private void QuerySideFreqCursorMaxCount()
        {
            if (ccsChat == null)
            {
                return;
            }
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_SIDEFREQ_HARMONIC_MAXQTY, null, null);
            // A non-int answer leaves nrSide unchanged. Unlike QueryHarmonicCursorCount, the
            // ValueChanged handler stays attached here, so if the box raises it for this
            // assignment, nrSide_ValueChanged sends the value back with a refresh.
            if (qCmd.m_wParam is int)
            {
                nrSide.Value = (int)qCmd.m_wParam;
            }
        }

        /// <summary>
        /// DBL光标中谐波次数改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void nrDBL_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            // Same pattern as the side-frequency count: the harmonic count is sent, then
            // CurLostFocus refreshes.
            ccsChat.SendCmd(ChatCommand.SET_HARMONIC_CURSOR_COUNT, nrDBL.Value);
            CurLostFocus();
        }

        /// <summary>
        /// 查询谐波光标的次数
        /// </summary>
        protected void QueryHarmonicCursorCount()
        {
            if (ccsChat == null)
            {
                return;
            }
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_HARMONIC_CURSOR_COUNT, null, null);
            if (qCmd.m_wParam is int)
            {
                // The handler is detached around the assignment, so loading the Chat's value does
                // not send it straight back as a new setting with a refresh. The reattach runs
                // whether or not AddEvents ever attached it, so the handler is attached after this
                // call.
                nrDBL.ValueChanged -= new RoutedEventHandler(nrDBL_ValueChanged);
                nrDBL.Value = (int)qCmd.m_wParam;
                nrDBL.ValueChanged += new RoutedEventHandler(nrDBL_ValueChanged);
            }
        }

        /// <summary>
        /// 初始化后调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommonCursor_Loaded(object sender, RoutedEventArgs e)
        {
            // If SetChat has not been called before the control loads, nothing happens. The sync
            // then waits for an active-line change or an explicit SetCurStatTypes call.
            if (ccsChat != null)
            {
                SetCurStatTypes();
                // Both counts are read here even when their cursor mode is not current, whereas
                // SetCursorType reads them only for the active mode.
                QuerySideFreqCursorMaxCount();
                QueryHarmonicCursorCount();

                // Each of these changes its box only when its query succeeds.
                SetRefValue();
                SetRefLineValue();
                SetThreshold();
                SetCycleChecked();
                SetExportStatInfoChecked();
            }
        }

        /// <summary>
        /// 添加光标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void commonCursor_Checked(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            CURSOR_TYPE ct = CURSOR_TYPE.CURSOR_TYPE_NONE;
            // The Tag string is turned into an int and mapped to a cursor type. The numbers do not
            // follow the enum order: Tag 3 is DBL and Tag 9 is THREE. Example: a radio with Tag
            // "9" sends CURSOR_TYPE_THREE, and a value with no case, such as 8, keeps the initial
            // CURSOR_TYPE_NONE.
            switch (ObdeVio.ExtFun.ToInt((sender as System.Windows.Controls.RadioButton).Tag.ToString()))
            {
                case 0:
                    ct = CURSOR_TYPE.CURSOR_TYPE_NONE;
                    break;
                case 1:
                    ct = CURSOR_TYPE.CURSOR_TYPE_SINGLE;
                    break;
                case 2:
                    ct = CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
                    break;
                case 3:
                    ct = CURSOR_TYPE.CURSOR_TYPE_DBL;
                    break;
                case 4:
                    ct = CURSOR_TYPE.CURSOR_TYPE_FOUR;
                    break;
                case 5:
                    ct = CURSOR_TYPE.CURSOR_TYPE_PEAK;
                    break;
                case 6:
                    ct = CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE;
                    break;
                case 7:
                    ct = CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ;
                    break;
                case 9:
                    ct = CURSOR_TYPE.CURSOR_TYPE_THREE;
                    break;
            }

            // The type is sent first, then ExtFunc.CursorChange gets the same Chat and type, then
            // CurLostFocus refreshes. Only Checked is handled, so a radio becoming unchecked sends
            // nothing.
            ccsChat.SendCmd(ChatCommand.SET_CURSOR_TYPE, ct);
            ProjectChat.ExtFunc.CursorChange(ccsChat, ct);

            CurLostFocus();
        }

        /// <summary>
        /// 添加标注事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnClick_AddPosNote(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            // Sends the note command with no arguments and no refresh.
            ccsChat.SendCmd(ChatCommand.Modify_Note_In_SelectRect, null, null);
        }

        /// <summary>
        /// 删除标注
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnClick_DelPosNote(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // false is passed in as the query's wParam here, while the label variant passes true.
            // The confirmation box appears only when the answer is the bool false, and declining
            // it returns without clearing. A true answer, or one that is not a bool, clears the
            // notes without asking.
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_START_CONT_TIMEDOMAIN, false, null);
            if (qCmd.m_wParam is bool && !(bool)qCmd.m_wParam && !WpfUtil.WinMsgBox(((int)Display.StringIndex.S2N_IDC_BN_CLEAR_NOTE), DHMsgBoxIcon.Question))
            {
                return;
            }

            ccsChat.SendCmd(ChatCommand.CLEAR_NOTE, null, null);
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnClick_AddLabelNote(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            ccsChat.SendCmd(ChatCommand.EDIT_LABEL_IN_SELECT_RECT, null, null);
        }

        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void BtnClick_DelLabelNote(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // Same flow as deleting notes: only a bool false answer asks for confirmation, and
            // declining returns before CLEAR_LABEL is sent.
            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_START_CONT_TIMEDOMAIN, true, null);
            if (qCmd.m_wParam is bool && !(bool)qCmd.m_wParam && !WpfUtil.WinMsgBox(((int)Display.StringIndex.S3N_IDC_BN_CLEAR_LABEL), DHMsgBoxIcon.Question))
            {
                return;
            }

            ccsChat.SendCmd(ChatCommand.CLEAR_LABEL, null, null);
        }

        /// <summary>
        /// 选择统计指标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void StatAll_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // isAll blocks SetStatAll while the loop runs. Each box change raises StatInfo_Click,
            // which calls SetStatAll. Without the flag, ticking all would set the first box,
            // recompute cbkAll as false because the rest are still unticked, and the later boxes
            // would then copy that false.
            isAll = true;
            // Only visible boxes change, both direct children of ug and boxes one level down
            // inside a Grid; hidden boxes keep their state. Each changed box still sends its own
            // item and refresh through StatInfo_Click.
            foreach (object obj in ug.Children)
            {
                if (obj is CheckBox)
                {
                    CheckBox cbk = obj as CheckBox;
                    if (cbk.Visibility == Visibility.Visible)
                    {
                        cbk.IsChecked = cbkAll.IsChecked;
                    }
                }
                if (obj is Grid)
                {
                    Grid grid = obj as Grid;
                    foreach (object obj2 in grid.Children)
                    {
                        if (obj2 is CheckBox)
                        {
                            CheckBox cbk = obj2 as CheckBox;
                            if (cbk.Visibility == Visibility.Visible)
                            {
                                cbk.IsChecked = cbkAll.IsChecked;
                            }
                        }
                    }      
                }            
            }
            isAll = false;
            // One more refresh after all the items have been sent.
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);   
        }

        /// <summary>
        /// 设置是否全选
        /// </summary>
        private void SetStatAll()
        {
            // Returns early during StatAll_Click, so a half-finished loop does not rewrite cbkAll.
            if (isAll)
            {
                return;
            }
            // The result starts from cbkMax's state whether or not cbkMax is visible, then is
            // ANDed with every visible box in ug and in Grids one level down. Example: Max ticked
            // and a visible Min unticked gives false, while an unticked hidden box does not count.
            // With no visible boxes, cbkAll simply copies cbkMax.
            bool bl = cbkMax.IsChecked.Value;

            foreach (object obj in ug.Children)
            {
                if (obj is CheckBox)
                {
                    CheckBox cbk = obj as CheckBox;
                    if (cbk.Visibility == Visibility.Visible)
                    {
                        // Equivalent to bl && cbk.IsChecked.Value.
                        bl = bl ? cbk.IsChecked.Value : false;
                    }
                }
                if (obj is Grid)
                {
                    Grid grid = obj as Grid;
                    foreach (object obj2 in grid.Children)
                    {
                        if (obj2 is CheckBox)
                        {
                            CheckBox cbk = obj2 as CheckBox;
                            if (cbk.Visibility == Visibility.Visible)
                            {
                                bl = bl && cbk.IsChecked.Value;
                            }
                        }
                    }
                }
            }
            // Setting IsChecked does not raise Click, so this line does not run StatAll_Click.
            cbkAll.IsChecked = bl;
        }

        /// <summary>
        /// 选择指标写入统计
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void StatInfo_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // This handler is only attached to CheckBoxes, so the cast yields a box.
            CheckBox cbk = sender as CheckBox;
            STAT_ITEM si = STAT_ITEM.STAT_ITEM_MAX;
            // The Uid strings set in the XAML are the only link from a CheckBox to its STAT_ITEM,
            // so a new statistic box needs both a Uid and a case here. An unknown or empty Uid
            // falls back to STAT_ITEM.STAT_ITEM_MAX and sends that item instead.
            switch (cbk.Uid)
            {
                case "13":
                    si = STAT_ITEM.STAT_ITEM_TOTAL_VALUE;
                    break;
                case "0":
                    si = STAT_ITEM.STAT_ITEM_MAX;
                    break;
                case "1":
                    si = STAT_ITEM.STAT_ITEM_MIN;
                    break;
                case "2":
                    si = STAT_ITEM.STAT_ITEM_AVE;
                    break;
                case "4":
                    si = STAT_ITEM.STAT_ITEM_VIR;
                    break;
                case "10":
                    si = STAT_ITEM.STAT_ITEM_SKEWNESS;
                    break;
                case "11":
                    si = STAT_ITEM.STAT_ITEM_VIR1;
                    break;
                case "3":
                    si = STAT_ITEM.STAT_ITEM_CREST;
                    break;
                case "5":
                    si = STAT_ITEM.STAT_ITEM_PSP;
                    break;
                case "15":
                    si = STAT_ITEM.STAT_ITEM_AREA;
                    break;
                case "16":
                    si = STAT_ITEM.STAT_ITEM_COMPOSE_STRESS;
                    break;
                case "17":
                    si = STAT_ITEM.STAT_ITEM_OFFSETCOIEF;
                    break;
                case "18":
                    si = STAT_ITEM.STAT_ITEM_SAMEAVE1;
                    break;
                case "19":
                    si = STAT_ITEM.STAT_ITEM_SAMEAVE2;
                    break;
                case "20":
                    si = STAT_ITEM.STAT_ITEM_SAMEAVE3;
                    break;
                case "21":
                    si = STAT_ITEM.STAT_ITEM_SINAD;
                    break;
                case "22":
                    si = STAT_ITEM.STAT_ITEM_SPEED;
                    break;
                case "23":
                    si = STAT_ITEM.STAT_ITEM_SOUND;
                    break;
                case "24":
                    {
                        si = STAT_ITEM.STAT_TTEM_TWOSTAT;
                        // Ticking the two-stat box ticks every visible direct child of ug whose
                        // Uid number is in MiddleData.m_TowStat. Each of those raises its own
                        // StatInfo_Click and sends its item before this handler sends the two-stat
                        // item. Unticking it leaves the other boxes as they are.
                        if (cbk.IsChecked.Value)
                        {
                            List<CheckBox> lst = GetCheckBox();
                            foreach (CheckBox c in lst)
                            {
                                c.IsChecked = true;
                            }
                        }
                        break;
                    }
            }
            // cbkAll is updated before the Chat is told. Then the item index and its new state are
            // sent, and the display is refreshed.
            SetStatAll();
            ccsChat.SendCmd(ChatCommand.SET_TOW_STAT_ITEM, (int)si, cbk.IsChecked.Value);
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);   
        }

        /// <summary>
        /// 获取check控件列表
        /// </summary>
        /// <returns></returns>
        private List<CheckBox> GetCheckBox()
        {
            // Unlike StatAll_Click, this only looks at direct children of ug, not boxes inside a
            // Grid. Boxes with an empty Uid are skipped, and the rest are matched by their Uid
            // number, so Uid "2" is included when m_TowStat contains 2.
            List<CheckBox> lstCheckBox = new List<CheckBox>();
            foreach (object obj in ug.Children)
            {
                if (obj is CheckBox)
                {
                    CheckBox cbk = obj as CheckBox;
                    if (cbk.Visibility == Visibility.Visible)
                    {
                        string str = cbk.Uid;
                        if (!string.IsNullOrEmpty(str))
                        {
                            int p = ObdeVio.ExtFun.ToInt(str);
                            if (MiddleData.m_TowStat.Contains(p))
                            {
                                lstCheckBox.Add(cbk);
                            }
                        }
                    }
                }
            }
            return lstCheckBox;
        }

        /// <summary>
        /// 选择峰数列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void PeakList_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            // Updates cbkAll before sending, as the statistic boxes do, then refreshes.
            SetStatAll();
            ccsChat.SendCmd(ChatCommand.SET_PEAK_LIST_VISIBLE, (sender as CheckBox).IsChecked.Value);
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);   
        }

        /// <summary>
        /// 峰数选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void PeakCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // The sender is read as a BriroRa; its Value is sent as the peak list length and the
            // display is refreshed.
            ccsChat.SendCmd(ChatCommand.SET_PEAK_LIST_ITEM_QTY, (sender as BriroRa).Value);
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);   
        }

        /// <summary>
        /// 选择谷值列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ValleyList_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            SetStatAll();
            // Same flow as the peak list: cbkAll first, then the visibility flag, then a refresh.
            ccsChat.SendCmd(ChatCommand.SET_VALLEY_LIST_VISIBLE, (sender as CheckBox).IsChecked.Value);
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);
        }

        /// <summary>
        /// 谷数选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ValleyCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // Same as PeakCount_ValueChanged, but for the valley list length.
            ccsChat.SendCmd(ChatCommand.SET_VALLEY_LIST_ITEM_QTY, (sender as BriroRa).Value);
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);
        }

        /// <summary>
        /// 选择fz列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void FzList_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            SetStatAll();
            ccsChat.SendCmd(ChatCommand.SET_FZ_LIST_VISIBLE, (sender as CheckBox).IsChecked.Value);
            ccsChat.SendCmd(ChatCommand.REFRESH, null, null);
        }

        /// <summary>
        /// fz选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Fz_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // The raw text is sent as a string, not a parsed number, and no refresh follows.
            // Because this runs on every text change, typing 12 sends "1" and then "12".
            string v = (sender as NumericBox).Text;
            ccsChat.SendCmd(ChatCommand.SET_FZ_LIST_ITEM, v);
        }

        /// <summary>
        /// 网格标注信息显示控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridShowInfo_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.gridShowInfo.IsChecked.Value;

            // Sent on both tick and untick, without a refresh.
            ccsChat.SendCmd(ChatCommand.SET_GRIDINFOVISIBLE_IN_NETTIMEDOMAIN, bChecked);
        }
        /// <summary>
        /// Sends the zero box's state to the Chat with ChangeIw_Zero on both tick and untick, with
        /// no refresh afterwards.
        /// </summary>
        private void zeroShowInfo_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.zeroShowInfo.IsChecked.Value;

            ccsChat.SendCmd(ChatCommand.ChangeIw_Zero, bChecked);
        }
        /// <summary>
        /// 通道标注信息选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbkChInfo_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // The box shows info when ticked, but the command carries a hide flag, so the value is
            // inverted: ticked sends false and unticked sends true.
            bool bChecked = ! this.cbkChInfo.IsChecked.Value;

            ccsChat.SendCmd(ChatCommand.Hide_ChInfo, bChecked);
        }

        /// <summary>
        /// 通道标注信息展开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void expChInfo_Loaded(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            // Each unbox requires its query to return a bool. Hide_ChInfo is inverted to match
            // cbkChInfo_Click. If AddEvents has run, a box whose state changes here sends the same
            // value straight back through its handler.
            ccsChat.QueryCmd(qCmd, ChatCommand.Query_Hide_ChInfo, null, null);
            this.cbkChInfo.IsChecked = !(bool)qCmd.m_wParam;

            ccsChat.QueryCmd(qCmd, ChatCommand.Query_ShowRunNo, null, null);
            this.cbkShowRunName.IsChecked = (bool)qCmd.m_wParam;

            ccsChat.QueryCmd(qCmd, ChatCommand.Query_ShowUnite, null, null);
            this.cbkShowUnit.IsChecked = (bool)qCmd.m_wParam;

            ccsChat.QueryCmd(qCmd, ChatCommand.Query_ShowDetail, null, null);
            this.cbkShowDetail.IsChecked = (bool)qCmd.m_wParam;

            ccsChat.QueryCmd(qCmd, ChatCommand.Query_MarkCursor, null, null);
            this.cbMarkCursor.IsChecked = (bool)qCmd.m_wParam;
        }

        /// <summary>
        /// 时域网格标注信息选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridChInfo_Loaded(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_GRIDINFOVISIBLE_IN_NETTIMEDOMAIN, null, null);
            // The answer must be a bool. If AddEvents has run, a change here goes back to the Chat
            // through gridShowInfo_Click.
            this.gridShowInfo.IsChecked = (bool)qCmd.m_wParam;
        }
        /// <summary>
        /// Loads the zero box from QueryIw_Zero. The answer must unbox as a bool, and when handlers
        /// are attached a change is sent back again through zeroShowInfo_Click.
        /// </summary>
        private void zeroChInfo_Loaded(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            ccsChat.QueryCmd(qCmd, ChatCommand.QueryIw_Zero, null, null);
            this.zeroShowInfo.IsChecked = (bool)qCmd.m_wParam;
        }

        /// <summary>
        /// 锤名选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbkShowRunName_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbkShowRunName.IsChecked.Value;

            // Sent without a refresh, as are the detail and unit settings below.
            ccsChat.SendCmd(ChatCommand.Show_RUN_NO, bChecked);
        }

        /// <summary>
        /// 细节选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbkShowDetail_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbkShowDetail.IsChecked.Value;

            ccsChat.SendCmd(ChatCommand.Show_Detail, bChecked);
        }

        /// <summary>
        /// 单位选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbkShowUnit_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbkShowUnit.IsChecked.Value;

            ccsChat.SendCmd(ChatCommand.Show_Unit, bChecked);
        }

        /// <summary>
        /// 设置谷值控件显隐
        /// </summary>
        public void SetValleyVisibility()
        {
            // The ini file is opened and read on every call. A missing key reads as the default 0,
            // which counts as false.
            ObdeVio.CommonIniFile inifile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            bool IsEvviviaDh5905 = inifile.ReadInt("SystemParameter", "IsEvviviaDh5905", 0) != 0;
            // && binds before ||, so this reads as (flag and m_isAnalysisChat) or
            // GetModelIsShockChat. Example: with the flag at 0, a true result from
            // GetModelIsShockChat still shows the valley controls. ccsChat is dereferenced without
            // a null check, so it must be set.
            if (IsEvviviaDh5905 && ccsChat.m_isAnalysisChat || ProjectChat.ExtFunc.GetModelIsShockChat(ccsChat))
            {
                // When the condition is false nothing is collapsed; the valley controls keep
                // whatever visibility they had.
                cbkValleyList.Visibility = Visibility.Visible;
                this.dpValleyCount.Visibility = Visibility.Visible;
                //峰数
                ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_PEAK_LIST_ITEM_QTY, null, null);
                // The peak values are read again here, although SetStatTypes has just read them.
                // Setting them can raise the value and check handlers, which send them back.
                nrPeakCount.Value = Convert.ToInt32(qCmd.m_wParam);

                ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_PEAK_LIST_VISIBLE, null, null);
                cbkPeakList.IsChecked = Convert.ToBoolean(qCmd.m_wParam);
                //谷数
                ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_VALLEY_LIST_ITEM_QTY, null, null);
                nrValleyCount.Value = Convert.ToInt32(qCmd.m_wParam);

                ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_VALLEY_LIST_VISIBLE, null, null);
                cbkValleyList.IsChecked = Convert.ToBoolean(qCmd.m_wParam);
            }
        }
        /// <summary>
        /// 设置频率展开控件显隐
        /// </summary>
        public void SetExpFz()
        {
            // Same ini file with another key. Without the key or an analysis Chat, the fz panel
            // keeps its current visibility.
            ObdeVio.CommonIniFile inifile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            bool IssupportFZ = inifile.ReadInt("SystemParameter", "IsSupportFz", 0) != 0;
            if (IssupportFZ && ccsChat.m_isAnalysisChat)
            {
                this.expFz.Visibility = Visibility.Visible;
                ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_FZ_LIST_VISIBLE, null, null);
                cbkFzList.IsChecked = Convert.ToBoolean(qCmd.m_wParam);

                ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_FZ_LIST_ITEM, null, null);
                // The answer is converted to text and parsed as a double with the current culture,
                // so it must be non-null and parseable. Setting Value may update fzNum's text and
                // so raise Fz_ValueChanged.
                this.fzNum.Value = double.Parse(qCmd.m_wParam.ToString());
            }
        }
        /// <summary>
        /// 设置频谱线控件显隐
        /// </summary>
        public void SetRefSpecPanelVisibility()
        {
            // Only shows the panel; nothing in this control collapses it again.
            refSpecPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 获取参考频谱线显示状态
        /// </summary>
        private void SetRefValue()
        {
            if (ccsChat == null)
            {
                return;
            }
            // A failed query leaves the box as it was; a successful one must return a bool.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_REF_SEPC_VISIBLE, null, null))
            {
                cbRefSpec.IsChecked = (bool)qCmd.m_wParam;
            }
        }

        /// <summary>
        /// 显示参考频谱线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRefSpec_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbRefSpec.IsChecked.Value;

            // Sent without a refresh.
            ccsChat.SendCmd(ChatCommand.SET_REF_SEPC_VISIBLE, bChecked);
        }

        /// <summary>
        /// 设置频谱线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefSpecSetup_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            List<RefSpec> listRef = new List<RefSpec>();
            // If the query fails, the dialog gets an empty list. If it succeeds but m_wParam is
            // not a List<RefSpec>, the as cast hands null to SetParam.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_REF_SPEC, null, null))
            {
                listRef = qCmd.m_wParam as List<RefSpec>;
            }
            RefSpecWindow window = new RefSpecWindow();
            window.SetParam(listRef);
            // Owning the dialog by the main window keeps it above that window while ShowDialog
            // blocks here.
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
            // DialogResult is true only when the dialog was confirmed, so cancelling or closing
            // sends nothing. The window is disposed on both paths.
            if (window.DialogResult.HasValue && window.DialogResult.Value)
            {
                List<RefSpec> refSpecs = window.GetRefSpecs();
                ccsChat.SendCmd(ChatCommand.SET_REF_SPEC, refSpecs);
            }
            window.Dispose();
        }

        #region 参考线
        /// <summary>
        /// 参考线显隐控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRefLine_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbRefLine.IsChecked.Value;

            ccsChat.SendCmd(ChatCommand.SET_COMMON_REF_VISIBLE, bChecked);
        }

        /// <summary>
        /// 设置参考线控件显隐
        /// </summary>
        public void SetRefLinePanelVisibility()
        {
            // Like SetRefSpecPanelVisibility, this only shows the panel and never collapses it.
            refLinePanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 获取参考线显示状态
        /// </summary>
        private void SetRefLineValue()
        {
            if (ccsChat == null)
            {
                return;
            }
            if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_COMMON_REF_VISIBLE, null, null))
            {
                cbRefLine.IsChecked = (bool)qCmd.m_wParam;
            }
        }

        /// <summary>
        /// 设置参考线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefLineSetup_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            List<ReferenceLine> listRef = new List<ReferenceLine>();
            // Same flow as the reference spectrum dialog, but with ReferenceLine items and an
            // extra false argument to SetParam.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_COMMON_REF, null, null))
            {
                listRef = qCmd.m_wParam as List<ReferenceLine>;
            }
            RefLineWindow window = new RefLineWindow();
            window.SetParam(listRef,false);
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
            if (window.DialogResult.HasValue && window.DialogResult.Value)
            {
                List<ReferenceLine> reList = window.GetRefLines();
                ccsChat.SendCmd(ChatCommand.SET_COMMON_REF, reList);
            }
            window.Dispose();
        }
        #endregion

        #region 冲击门限

        /// <summary>
        /// 获取冲击门限显示状态
        /// </summary>
        private void SetThreshold()
        {
            if (ccsChat == null)
            {
                return;
            }
            // Applies only on success, and the answer must be a bool.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.Query_HammerAbvThreshold, null, null))
            {
                cbThreshold.IsChecked = (bool)qCmd.m_wParam;
            }
        }

        /// <summary>
        /// 周期模式开闭状态
        /// </summary>
        private void SetCycleChecked()
        {
            if (ccsChat == null)
            {
                return;
            }
            if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_CYCLE_MODE, null, null))
            {
                cbCycle.IsChecked = (bool)qCmd.m_wParam;
            }
        }

        /// <summary>
        /// 检查激活通道的功能类型为135时显示
        /// </summary>
        public void CheckShowThreshold()
        {
            Visibility v = Visibility.Collapsed;
            if (ccsChat != null)
            {
                // m_nLineIndex stays -1 in the shared qCmd afterwards, so later queries that do
                // not set it also go out with -1.
                qCmd.m_nLineIndex = -1;
                if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_SIGNAL_TYPE, null, null))
                {
                    // m_wParam is cast to int with no type check, so a successful query must
                    // return an int. Only the hammer input (SIGNAL_TYPE_INERTANCE, 135) shows the threshold panel; every other
                    // case, including no chart, collapses it.
                    if ((int)qCmd.m_wParam == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_INERTANCE)
                    {
                        v = Visibility.Visible;
                    }
                }
            }
            thresholdPanel.Visibility = v;
        }

        /// <summary>
        /// Shows the cycle-mode panel only when the chart reports a data provider for the rennelia
        /// analysis object. No chart or a failed query collapses it.
        /// </summary>
        public void CheckCycleVisibility()
        {
            Visibility v = Visibility.Collapsed;
            if (ccsChat != null)
            {
                qCmd.m_nLineIndex = -1;
                // The rennelia object is passed as an int parameter of the query. The result goes
                // through Convert.ToBoolean, so null counts as false.
                if (ccsChat.QueryCmd(qCmd, ChatCommand.QUERY_DATA_PROVIDER, (int)ANALYSIS_OBJECT.ANALYSIS_OBJECT_RENNELIA, null))
                {
                    if (Convert.ToBoolean(qCmd.m_wParam))
                    {
                        v = Visibility.Visible;
                    }
                }
            }
            cyclePanel.Visibility = v;
        }

        /// <summary>
        /// 设置冲击门限值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbThreshold_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbThreshold.IsChecked.Value;

            // Sent without a refresh.
            ccsChat.SendCmd(ChatCommand.Show_HitThreshold, bChecked);
        }

        /// <summary>
        /// 设置冲击门限线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnThresholdSetup_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            List<RefSpec> listRef = new List<RefSpec>();
            // Threshold lines use the RefSpec list type too. A failed query gives the dialog an
            // empty list, and an answer of another type gives it null.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.Query_HammerAbvThresholdLine, null, null))
            {
                listRef = qCmd.m_wParam as List<RefSpec>;
            }
            HammerHitWindow window = new HammerHitWindow();
            window.SetParam(listRef);
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.ShowDialog();
            // Only a confirmed dialog sends the new lines with Hit_ThresholdLine; the window is
            // disposed either way.
            if (window.DialogResult.HasValue && window.DialogResult.Value)
            {
                List<RefSpec> refSpecs = window.GetRefSpecs();
                ccsChat.SendCmd(ChatCommand.Hit_ThresholdLine, refSpecs);
            }
            window.Dispose();
        }

        /// <summary>
        /// Sends the mark-cursor box's state to the Chat on tick and untick, without a refresh;
        /// expChInfo_Loaded sets this box from Query_MarkCursor.
        /// </summary>
        void cbMarkCursor_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }

            bool bChecked = this.cbMarkCursor.IsChecked.Value;
            ccsChat.SendCmd(ChatCommand.SET_MARK_CURSORTYPE, bChecked);
        }
        #endregion

        /// <summary>
        /// 设置是否允许统计数据导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void cbkExportStatInfo_Click(object sender, RoutedEventArgs e)
        {
            if (ccsChat == null)
            {
                return;
            }
            // Sent without a refresh. The box's visibility comes from SetExportStatInfoVisibility,
            // and its initial state from SetExportStatInfoChecked.
            ccsChat.SendCmd(ChatCommand.Set_StatInfoExport, cbkExportStatInfo.IsChecked.Value);
        }

        /// <summary>
        /// 设置是否允许统计数据导出的控件显示状态
        /// </summary>
        private void SetExportStatInfoChecked()
        {
            if (ccsChat == null)
            {
                return;
            }
            // Called from CommonCursor_Loaded. A failed query leaves the box as it was; a
            // successful one must return a bool.
            if (ccsChat.QueryCmd(qCmd, ChatCommand.Query_StatInfoExport, null, null))
            {
                cbkExportStatInfo.IsChecked = (bool)qCmd.m_wParam;
            }
        }
    }
}
