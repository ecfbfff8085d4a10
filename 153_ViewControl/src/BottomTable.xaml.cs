/*
 * Shows one table at a time as a grid of float cells and edits its descriptive fields through a
 * text box and four combo boxes. SetParm must run first: it stores the shared parameter object,
 * fills the combo lists from CommonDefine.AllNodeInfo, gives the page selector the table count and
 * attaches the handlers. RefreshAllData redraws every field of the current TableParam, while
 * RefreshData redraws only the six cells of the selected big/small project pair. User edits flow
 * back through the handlers into GetCurrentTableParam(), and a page change switches
 * m_CurrentTableId and redraws. Handlers are detached around every programmatic update so that
 * code-driven changes are not written back as edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for BottomTable.xaml
    /// </summary>
    public partial class BottomTable : UserControl
    {
        /// <summary>
        /// Shared state for the whole control: every refresh reads the current table through
        /// GetCurrentTableParam() on this object, and every handler writes into it. It also
        /// supplies the selected big/small project indices and the per-pair thresholds. It is null
        /// until SetParm runs, so no refresh or handler may run before that call.
        /// </summary>
        private PlaneChannelParam m_PlaneChannelParam; //管道数据结构
        protected Algorithm.IProject m_Project;
        private Common.IMainController m_MainController;
        private bool m_IsAnalysis;
        /// <summary>
        /// InitializeComponent builds the XAML-named text blocks, combo boxes and page selector. No
        /// handlers are attached here, so edits made before SetParm do not reach any table
        /// parameter.
        /// </summary>
        public BottomTable()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the static pick lists from the global node list. Type 0 nodes supply parent
        /// numbers, type 1 nodes supply positions, and type 2 nodes supply attributes. Nodes of any
        /// other type are ignored. cbNumber is only emptied here because its entries depend on the
        /// chosen parent and are filled by RefreshCmbNumber. Duplicate values across nodes are
        /// added as many times as they occur.
        /// </summary>
        private void InitControl()
        {
            // The return comes before the Clear calls, so an empty node list leaves any lists
            // built by an earlier SetParm in place rather than blanking them.
            if (CommonDefine.AllNodeInfo.Count == 0) return;
            List<Node> nodeList = CommonDefine.AllNodeInfo;
            // The lists are cleared so that repeated SetParm calls do not append the same entries
            // again. The handlers are detached at this point, so the clearing writes nothing into
            // the table parameters.
            cbParentNumber.Items.Clear();
            cbNumber.Items.Clear();
            cbPosion.Items.Clear();
            cbAttribute.Items.Clear();
            for (int i = 0; i < nodeList.Count; i++)
            {
                Node node = nodeList[i];
                // For a parent node, only its Name is used as the combo entry; its Value is not
                // read. The continue skips the type checks below.
                if (node.Type == 0)
                {
                    cbParentNumber.Items.Add(node.Name);
                    continue;
                }
                // A position node carries several entries in one comma-separated Value. For
                // example, "P1,P2," splits into "P1", "P2" and "", and only the first two are
                // added.
                if (node.Type == 1)
                {
                    string[] strArr = node.Value.Split(',');
                    foreach (string str in strArr)
                    {
                        // Split keeps empty pieces from doubled or trailing commas, so this check
                        // prevents blank entries in the list.
                        if (!string.IsNullOrEmpty(str))
                        {
                            cbPosion.Items.Add(str);
                        }
                    }
                }
                // This branch is handled the same way as positions, but the pieces fill
                // cbAttribute. For example, "A,,B" adds "A" and "B".
                if (node.Type == 2)
                {
                    string[] strArr = node.Value.Split(',');
                    foreach (string str in strArr)
                    {
                        if (!string.IsNullOrEmpty(str))
                        {
                            cbAttribute.Items.Add(str);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds the control to a parameter object and prepares it for display. The order of the
        /// steps matters: handlers come off, state and lists are set, and handlers go back on. The
        /// caller still needs RefreshAllData to show the current table's values. isAnalysis and the
        /// controller are only stored here.
        /// </summary>
        public void SetParm(Common.IMainController iMainController, PlaneChannelParam param, bool isAnalysis)
        {
            // Detaching first keeps the handlers from being subscribed twice when SetParm is
            // called again. It also keeps the list rebuilding in InitControl from raising
            // selection handlers that would write into the table parameters. Removing a handler
            // that was never attached does nothing, so this is harmless on the first call.
            RemoveEvent();
            m_MainController = iMainController;
            m_PlaneChannelParam = param;
            m_IsAnalysis = isAnalysis;
            // Passes the global table count to the page selector, which raises PageIndexChanged
            // when the user moves between tables.
            m_PageSelectView.SetTotalCount(CommonDefine.TableCount, true);
            // This must run before AddEvent so that filling the combo lists raises no handlers.
            InitControl();
            // From here on, user edits and page changes go into m_PlaneChannelParam.
            AddEvent();
        }

        /// <summary>
        /// Partial refresh: redraws only the six cells (1X, 1Y, 1SUM, 2X, 2Y, 2SUM) of the
        /// currently selected big/small project pair in the current table. Every other cell keeps
        /// its text and colour. A big index outside Left, Right or Middle, or a small index outside
        /// Enum1 to Enum8, matches no case, and nothing is updated.
        /// </summary>
        public void RefreshData()
        {
            // The table is read once, and the pair indices are copied into locals so that all six
            // cells use the same pair and threshold.
            TableParam oTableParam = m_PlaneChannelParam.GetCurrentTableParam();          
            int bigProjectIdx = m_PlaneChannelParam.m_BigProjectIdx;
            int smallProjectIdx = m_PlaneChannelParam.m_SmallProjectIdx;
            // The outer switch picks the cell family and the inner switch picks the column. For
            // example, big = Right and small = Enum3 updates tbRight_1X_2 through tbRight_2SUM_2
            // from the matching Right_*_2 properties.
            switch (m_PlaneChannelParam.m_BigProjectIdx)
            {
                // Left cells live in the tbLeft_* controls and TableParam.Left_* properties.
                case (int)CommonDefine.BigProjectEnum.Left:
                    switch (m_PlaneChannelParam.m_SmallProjectIdx)
                    {
                        // Small enum values map to zero-based name suffixes: Enum1 → _0, Enum2 →
                        // _1, and so on up to Enum8 → _7.
                        case (int)CommonDefine.SmallProjectEnum.Enum1:
                            // Each case writes the row-1 X, Y and SUM values and then the row-2
                            // ones, all against the same pair's threshold.
                            SetTextBlockData(tbLeft_1X_0, oTableParam.Left_1X_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_0, oTableParam.Left_1Y_0, bigProjectIdx,smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_0, oTableParam.Left_1SUM_0, bigProjectIdx,smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_0, oTableParam.Left_2X_0, bigProjectIdx,smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_0, oTableParam.Left_2Y_0, bigProjectIdx,smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_0, oTableParam.Left_2SUM_0, bigProjectIdx,smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum2:
                            SetTextBlockData(tbLeft_1X_1, oTableParam.Left_1X_1, bigProjectIdx,smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_1, oTableParam.Left_1Y_1, bigProjectIdx,smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_1, oTableParam.Left_1SUM_1, bigProjectIdx,smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_1, oTableParam.Left_2X_1, bigProjectIdx,smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_1, oTableParam.Left_2Y_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_1, oTableParam.Left_2SUM_1, bigProjectIdx, smallProjectIdx);
                            break;
                        // Enum3 maps to suffix _2.
                        case (int)CommonDefine.SmallProjectEnum.Enum3:
                            SetTextBlockData(tbLeft_1X_2, oTableParam.Left_1X_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_2, oTableParam.Left_1Y_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_2, oTableParam.Left_1SUM_2, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_2, oTableParam.Left_2X_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_2, oTableParam.Left_2Y_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_2, oTableParam.Left_2SUM_2, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum4:
                            SetTextBlockData(tbLeft_1X_3, oTableParam.Left_1X_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_3, oTableParam.Left_1Y_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_3, oTableParam.Left_1SUM_3, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_3, oTableParam.Left_2X_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_3, oTableParam.Left_2Y_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_3, oTableParam.Left_2SUM_3, bigProjectIdx, smallProjectIdx);
                            break;
                        // Enum5 maps to suffix _4.
                        case (int)CommonDefine.SmallProjectEnum.Enum5:
                            SetTextBlockData(tbLeft_1X_4, oTableParam.Left_1X_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_4, oTableParam.Left_1Y_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_4, oTableParam.Left_1SUM_4, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_4, oTableParam.Left_2X_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_4, oTableParam.Left_2Y_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_4, oTableParam.Left_2SUM_4, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum6:
                            SetTextBlockData(tbLeft_1X_5, oTableParam.Left_1X_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_5, oTableParam.Left_1Y_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_5, oTableParam.Left_1SUM_5, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_5, oTableParam.Left_2X_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_5, oTableParam.Left_2Y_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_5, oTableParam.Left_2SUM_5, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum7:
                            SetTextBlockData(tbLeft_1X_6, oTableParam.Left_1X_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_6, oTableParam.Left_1Y_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_6, oTableParam.Left_1SUM_6, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_6, oTableParam.Left_2X_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_6, oTableParam.Left_2Y_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_6, oTableParam.Left_2SUM_6, bigProjectIdx, smallProjectIdx);
                            break;
                        // Enum8 maps to the last suffix, _7.
                        case (int)CommonDefine.SmallProjectEnum.Enum8:
                            SetTextBlockData(tbLeft_1X_7, oTableParam.Left_1X_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1Y_7, oTableParam.Left_1Y_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_1SUM_7, oTableParam.Left_1SUM_7, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbLeft_2X_7, oTableParam.Left_2X_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2Y_7, oTableParam.Left_2Y_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbLeft_2SUM_7, oTableParam.Left_2SUM_7, bigProjectIdx, smallProjectIdx);
                            break;
                    }
                    // The inner switch has no default, so an unlisted small index leaves all Left
                    // cells unchanged.
                    break;
                // Right cells follow the same suffix mapping as Left, using the tbRight_* controls
                // and Right_* properties.
                case (int)CommonDefine.BigProjectEnum.Right:
                    switch (m_PlaneChannelParam.m_SmallProjectIdx)
                    {
                        case (int)CommonDefine.SmallProjectEnum.Enum1:
                            SetTextBlockData(tbRight_1X_0, oTableParam.Right_1X_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_0, oTableParam.Right_1Y_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_0, oTableParam.Right_1SUM_0, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_0, oTableParam.Right_2X_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_0, oTableParam.Right_2Y_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_0, oTableParam.Right_2SUM_0, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum2:
                            SetTextBlockData(tbRight_1X_1, oTableParam.Right_1X_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_1, oTableParam.Right_1Y_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_1, oTableParam.Right_1SUM_1, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_1, oTableParam.Right_2X_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_1, oTableParam.Right_2Y_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_1, oTableParam.Right_2SUM_1, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum3:
                            SetTextBlockData(tbRight_1X_2, oTableParam.Right_1X_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_2, oTableParam.Right_1Y_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_2, oTableParam.Right_1SUM_2, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_2, oTableParam.Right_2X_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_2, oTableParam.Right_2Y_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_2, oTableParam.Right_2SUM_2, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum4:
                            SetTextBlockData(tbRight_1X_3, oTableParam.Right_1X_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_3, oTableParam.Right_1Y_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_3, oTableParam.Right_1SUM_3, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_3, oTableParam.Right_2X_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_3, oTableParam.Right_2Y_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_3, oTableParam.Right_2SUM_3, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum5:
                            SetTextBlockData(tbRight_1X_4, oTableParam.Right_1X_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_4, oTableParam.Right_1Y_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_4, oTableParam.Right_1SUM_4, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_4, oTableParam.Right_2X_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_4, oTableParam.Right_2Y_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_4, oTableParam.Right_2SUM_4, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum6:
                            SetTextBlockData(tbRight_1X_5, oTableParam.Right_1X_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_5, oTableParam.Right_1Y_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_5, oTableParam.Right_1SUM_5, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_5, oTableParam.Right_2X_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_5, oTableParam.Right_2Y_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_5, oTableParam.Right_2SUM_5, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum7:
                            SetTextBlockData(tbRight_1X_6, oTableParam.Right_1X_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_6, oTableParam.Right_1Y_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_6, oTableParam.Right_1SUM_6, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_6, oTableParam.Right_2X_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_6, oTableParam.Right_2Y_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_6, oTableParam.Right_2SUM_6, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum8:
                            SetTextBlockData(tbRight_1X_7, oTableParam.Right_1X_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1Y_7, oTableParam.Right_1Y_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_1SUM_7, oTableParam.Right_1SUM_7, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbRight_2X_7, oTableParam.Right_2X_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2Y_7, oTableParam.Right_2Y_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbRight_2SUM_7, oTableParam.Right_2SUM_7, bigProjectIdx, smallProjectIdx);
                            break;
                    }
                    break;
                // The Middle big project is shown in the tbDouble_* controls and read from the
                // Double_* properties, with the same Enum1 → _0 suffix mapping.
                case (int)CommonDefine.BigProjectEnum.Middle:
                    switch (m_PlaneChannelParam.m_SmallProjectIdx)
                    {
                        case (int)CommonDefine.SmallProjectEnum.Enum1:
                            SetTextBlockData(tbDouble_1X_0, oTableParam.Double_1X_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_0, oTableParam.Double_1Y_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_0, oTableParam.Double_1SUM_0, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_0, oTableParam.Double_2X_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_0, oTableParam.Double_2Y_0, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_0, oTableParam.Double_2SUM_0, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum2:
                            SetTextBlockData(tbDouble_1X_1, oTableParam.Double_1X_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_1, oTableParam.Double_1Y_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_1, oTableParam.Double_1SUM_1, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_1, oTableParam.Double_2X_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_1, oTableParam.Double_2Y_1, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_1, oTableParam.Double_2SUM_1, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum3:
                            SetTextBlockData(tbDouble_1X_2, oTableParam.Double_1X_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_2, oTableParam.Double_1Y_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_2, oTableParam.Double_1SUM_2, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_2, oTableParam.Double_2X_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_2, oTableParam.Double_2Y_2, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_2, oTableParam.Double_2SUM_2, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum4:
                            SetTextBlockData(tbDouble_1X_3, oTableParam.Double_1X_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_3, oTableParam.Double_1Y_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_3, oTableParam.Double_1SUM_3, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_3, oTableParam.Double_2X_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_3, oTableParam.Double_2Y_3, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_3, oTableParam.Double_2SUM_3, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum5:
                            SetTextBlockData(tbDouble_1X_4, oTableParam.Double_1X_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_4, oTableParam.Double_1Y_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_4, oTableParam.Double_1SUM_4, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_4, oTableParam.Double_2X_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_4, oTableParam.Double_2Y_4, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_4, oTableParam.Double_2SUM_4, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum6:
                            SetTextBlockData(tbDouble_1X_5, oTableParam.Double_1X_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_5, oTableParam.Double_1Y_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_5, oTableParam.Double_1SUM_5, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_5, oTableParam.Double_2X_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_5, oTableParam.Double_2Y_5, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_5, oTableParam.Double_2SUM_5, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum7:
                            SetTextBlockData(tbDouble_1X_6, oTableParam.Double_1X_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_6, oTableParam.Double_1Y_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_6, oTableParam.Double_1SUM_6, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_6, oTableParam.Double_2X_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_6, oTableParam.Double_2Y_6, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_6, oTableParam.Double_2SUM_6, bigProjectIdx, smallProjectIdx);
                            break;
                        case (int)CommonDefine.SmallProjectEnum.Enum8:
                            SetTextBlockData(tbDouble_1X_7, oTableParam.Double_1X_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1Y_7, oTableParam.Double_1Y_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_1SUM_7, oTableParam.Double_1SUM_7, bigProjectIdx, smallProjectIdx);

                            SetTextBlockData(tbDouble_2X_7, oTableParam.Double_2X_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2Y_7, oTableParam.Double_2Y_7, bigProjectIdx, smallProjectIdx);
                            SetTextBlockData(tbDouble_2SUM_7, oTableParam.Double_2SUM_7, bigProjectIdx, smallProjectIdx);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes one value into its cell and colours it against the threshold of the pair it
        /// belongs to. The pair is passed in, not read from the current selection, so
        /// RefreshAllData can colour every cell correctly while only one pair is selected. The
        /// threshold is fetched on each call, so a full refresh asks for each pair's threshold six
        /// times.
        /// </summary>
        private void SetTextBlockData(TextBlock tb,float data,int bigProjectIdx,int smallProjectIdx)
        {
            // float.ToString() uses the current culture and general format. For example, 3.5f
            // shows as "3.5" under en-US and as "3,5" under cultures with a decimal comma.
            tb.Text = data.ToString();
            // The threshold comes from the parameter object for the given big/small pair, not from
            // the table itself.
            float cliqueValue = m_PlaneChannelParam.GetCliqueValue(bigProjectIdx, smallProjectIdx);
            // The test is strictly greater-than. With a threshold of 10, the value 10 stays black
            // and 10.01 turns red. A NaN value fails the comparison and is shown in black.
            if (data > cliqueValue)
            {
                // The colour is set in both branches, so a cell that drops back under the
                // threshold on a later refresh loses its red.
                tb.Foreground = Brushes.Red;
            }
            else
            {
                tb.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// 刷新所有数据
        /// </summary>
        public void RefreshAllData()
        {
            // Full redraw of the current table. Handlers are detached for the whole method, so
            // setting the combo selections does not write back into the table. In particular, it
            // does not trigger the parent handler, which would reset cbNumber to its first entry
            // and overwrite the stored Number. The handlers are reattached at the end.
            RemoveEvent();
            // The TableParam is read once, so all fields come from the same table even if
            // m_CurrentTableId changes later.
            TableParam param = m_PlaneChannelParam.GetCurrentTableParam();
            // The sequence number is shown as stored. Edits come back only through the KeyUp
            // handler.
            tbSequenceNumber.Text = param.SequenceNumber;
           
            // An empty or null ParentNumber clears the shown text instead of selecting something.
            // Otherwise the stored string is selected from the items that InitControl built.
            if (String.IsNullOrEmpty(param.ParentNumber))
            {
                cbParentNumber.Text = "";
            }
            else
            {
                cbParentNumber.SelectedItem = param.ParentNumber;
            }
         
            //这一步是必须的，为了刷新
            RefreshCmbNumber();
         
            // Number must be applied after RefreshCmbNumber has rebuilt cbNumber for the stored
            // parent, because its valid entries depend on that parent. Selecting it before the
            // rebuild would target the previous parent's list, which the rebuild then clears.
            if (String.IsNullOrEmpty(param.Number))
            {
                cbNumber.Text = "";
            }
            else
            {
                cbNumber.SelectedItem = param.Number;
            }
         
            // Position and attribute use the fixed lists from InitControl. An empty stored value
            // blanks the box.
            if (String.IsNullOrEmpty(param.Posion))
            {
                cbPosion.Text = "";
            }
            else
            {
                cbPosion.SelectedItem = param.Posion;
            }
        
            // This follows the same pattern as position: empty clears the text, and any other
            // value selects the matching item.
            if (String.IsNullOrEmpty(param.Attribute))
            {
                cbAttribute.Text = "";
            }
            else
            {
                cbAttribute.SelectedItem = param.Attribute;
            }
            // Each table shows two consecutive numbers derived from its ID. The odd-named labels
            // get 2·ID+1 and the even-named ones get 2·ID+2, each followed by "*". For example, ID
            // 0 gives "1*" and "2*", and ID 4 gives "9*" and "10*".
            tbNo1.Text = tbNo3.Text = tbNo5.Text = (param.ID * 2 + 1).ToString()+"*";
            // This line sets the second number of each pair, matching the first number set on the
            // line above.
            tbNo2.Text = tbNo4.Text = tbNo6.Text = (param.ID * 2 + 2).ToString() + "*";
            // All 144 cells are redrawn, not just the selected pair: 3 big projects × 8 small
            // projects × 6 cells. Each call passes its own pair, so the colouring uses that pair's
            // threshold. The Left block comes first, using small Enum1 to Enum8 for suffixes _0 to
            // _7.
            SetTextBlockData(tbLeft_1X_0, param.Left_1X_0, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbLeft_1Y_0, param.Left_1Y_0, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbLeft_1SUM_0, param.Left_1SUM_0, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum1);

            SetTextBlockData(tbLeft_2X_0, param.Left_2X_0, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbLeft_2Y_0, param.Left_2Y_0, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbLeft_2SUM_0, param.Left_2SUM_0, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum1);

            // This is the Left Enum2 group, suffix _1. It uses the same six-cell layout as
            // RefreshData's Enum2 case.
            SetTextBlockData(tbLeft_1X_1, param.Left_1X_1, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbLeft_1Y_1, param.Left_1Y_1, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbLeft_1SUM_1, param.Left_1SUM_1, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum2);

            SetTextBlockData(tbLeft_2X_1, param.Left_2X_1, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbLeft_2Y_1, param.Left_2Y_1, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbLeft_2SUM_1, param.Left_2SUM_1, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum2);

            SetTextBlockData(tbLeft_1X_2, param.Left_1X_2, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbLeft_1Y_2, param.Left_1Y_2, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbLeft_1SUM_2, param.Left_1SUM_2, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);

            SetTextBlockData(tbLeft_2X_2, param.Left_2X_2, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbLeft_2Y_2, param.Left_2Y_2, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbLeft_2SUM_2, param.Left_2SUM_2, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum3);

            SetTextBlockData(tbLeft_1X_3, param.Left_1X_3, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbLeft_1Y_3, param.Left_1Y_3, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbLeft_1SUM_3, param.Left_1SUM_3, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum4);

            SetTextBlockData(tbLeft_2X_3, param.Left_2X_3, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbLeft_2Y_3, param.Left_2Y_3, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbLeft_2SUM_3, param.Left_2SUM_3, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum4);

            SetTextBlockData(tbLeft_1X_4, param.Left_1X_4, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbLeft_1Y_4, param.Left_1Y_4, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbLeft_1SUM_4, param.Left_1SUM_4, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum5);

            SetTextBlockData(tbLeft_2X_4, param.Left_2X_4, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbLeft_2Y_4, param.Left_2Y_4, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbLeft_2SUM_4, param.Left_2SUM_4, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum5);

            SetTextBlockData(tbLeft_1X_5, param.Left_1X_5, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbLeft_1Y_5, param.Left_1Y_5, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbLeft_1SUM_5, param.Left_1SUM_5, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum6);

            SetTextBlockData(tbLeft_2X_5, param.Left_2X_5, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbLeft_2Y_5, param.Left_2Y_5, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbLeft_2SUM_5, param.Left_2SUM_5, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum6);

            SetTextBlockData(tbLeft_1X_6, param.Left_1X_6, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbLeft_1Y_6, param.Left_1Y_6, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbLeft_1SUM_6, param.Left_1SUM_6, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum7);

            SetTextBlockData(tbLeft_2X_6, param.Left_2X_6, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbLeft_2Y_6, param.Left_2Y_6, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbLeft_2SUM_6, param.Left_2SUM_6, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum7);

            SetTextBlockData(tbLeft_1X_7, param.Left_1X_7, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbLeft_1Y_7, param.Left_1Y_7, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbLeft_1SUM_7, param.Left_1SUM_7, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum8);

            SetTextBlockData(tbLeft_2X_7, param.Left_2X_7, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbLeft_2Y_7, param.Left_2Y_7, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbLeft_2SUM_7, param.Left_2SUM_7, (int)CommonDefine.BigProjectEnum.Left, (int)CommonDefine.SmallProjectEnum.Enum8);

            // The Right block follows the same 48-cell layout as Left.
            SetTextBlockData(tbRight_1X_0, param.Right_1X_0, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbRight_1Y_0, param.Right_1Y_0, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbRight_1SUM_0, param.Right_1SUM_0, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum1);

            SetTextBlockData(tbRight_2X_0, param.Right_2X_0, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbRight_2Y_0, param.Right_2Y_0, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbRight_2SUM_0, param.Right_2SUM_0, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum1);

            SetTextBlockData(tbRight_1X_1, param.Right_1X_1, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbRight_1Y_1, param.Right_1Y_1, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbRight_1SUM_1, param.Right_1SUM_1, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum2);

            SetTextBlockData(tbRight_2X_1, param.Right_2X_1, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbRight_2Y_1, param.Right_2Y_1, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbRight_2SUM_1, param.Right_2SUM_1, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum2);

            SetTextBlockData(tbRight_1X_2, param.Right_1X_2, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbRight_1Y_2, param.Right_1Y_2, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbRight_1SUM_2, param.Right_1SUM_2, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum3);

            SetTextBlockData(tbRight_2X_2, param.Right_2X_2, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbRight_2Y_2, param.Right_2Y_2, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbRight_2SUM_2, param.Right_2SUM_2, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum3);

            SetTextBlockData(tbRight_1X_3, param.Right_1X_3, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbRight_1Y_3, param.Right_1Y_3, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbRight_1SUM_3, param.Right_1SUM_3, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum4);

            SetTextBlockData(tbRight_2X_3, param.Right_2X_3, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbRight_2Y_3, param.Right_2Y_3, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbRight_2SUM_3, param.Right_2SUM_3, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum4);

            SetTextBlockData(tbRight_1X_4, param.Right_1X_4, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbRight_1Y_4, param.Right_1Y_4, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbRight_1SUM_4, param.Right_1SUM_4, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum5);

            SetTextBlockData(tbRight_2X_4, param.Right_2X_4, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbRight_2Y_4, param.Right_2Y_4, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbRight_2SUM_4, param.Right_2SUM_4, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum5);

            SetTextBlockData(tbRight_1X_5, param.Right_1X_5, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbRight_1Y_5, param.Right_1Y_5, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbRight_1SUM_5, param.Right_1SUM_5, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum6);

            SetTextBlockData(tbRight_2X_5, param.Right_2X_5, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbRight_2Y_5, param.Right_2Y_5, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbRight_2SUM_5, param.Right_2SUM_5, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum6);

            SetTextBlockData(tbRight_1X_6, param.Right_1X_6, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbRight_1Y_6, param.Right_1Y_6, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbRight_1SUM_6, param.Right_1SUM_6, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum7);

            SetTextBlockData(tbRight_2X_6, param.Right_2X_6, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbRight_2Y_6, param.Right_2Y_6, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbRight_2SUM_6, param.Right_2SUM_6, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum7);

            SetTextBlockData(tbRight_1X_7, param.Right_1X_7, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbRight_1Y_7, param.Right_1Y_7, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbRight_1SUM_7, param.Right_1SUM_7, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum8);

            SetTextBlockData(tbRight_2X_7, param.Right_2X_7, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbRight_2Y_7, param.Right_2Y_7, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbRight_2SUM_7, param.Right_2SUM_7, (int)CommonDefine.BigProjectEnum.Right, (int)CommonDefine.SmallProjectEnum.Enum8);

            // The Middle block writes the Double_* properties into the tbDouble_* cells and
            // colours them with the Middle thresholds.
            SetTextBlockData(tbDouble_1X_0, param.Double_1X_0, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbDouble_1Y_0, param.Double_1Y_0, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbDouble_1SUM_0, param.Double_1SUM_0, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum1);

            SetTextBlockData(tbDouble_2X_0, param.Double_2X_0, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbDouble_2Y_0, param.Double_2Y_0, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum1);
            SetTextBlockData(tbDouble_2SUM_0, param.Double_2SUM_0, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum1);

            SetTextBlockData(tbDouble_1X_1, param.Double_1X_1, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbDouble_1Y_1, param.Double_1Y_1, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbDouble_1SUM_1, param.Double_1SUM_1, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum2);

            SetTextBlockData(tbDouble_2X_1, param.Double_2X_1, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbDouble_2Y_1, param.Double_2Y_1, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum2);
            SetTextBlockData(tbDouble_2SUM_1, param.Double_2SUM_1, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum2);

            SetTextBlockData(tbDouble_1X_2, param.Double_1X_2, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbDouble_1Y_2, param.Double_1Y_2, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbDouble_1SUM_2, param.Double_1SUM_2, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum3);

            SetTextBlockData(tbDouble_2X_2, param.Double_2X_2, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbDouble_2Y_2, param.Double_2Y_2, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum3);
            SetTextBlockData(tbDouble_2SUM_2, param.Double_2SUM_2, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum3);

            SetTextBlockData(tbDouble_1X_3, param.Double_1X_3, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbDouble_1Y_3, param.Double_1Y_3, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbDouble_1SUM_3, param.Double_1SUM_3, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum4);

            SetTextBlockData(tbDouble_2X_3, param.Double_2X_3, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbDouble_2Y_3, param.Double_2Y_3, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum4);
            SetTextBlockData(tbDouble_2SUM_3, param.Double_2SUM_3, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum4);

            SetTextBlockData(tbDouble_1X_4, param.Double_1X_4, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbDouble_1Y_4, param.Double_1Y_4, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbDouble_1SUM_4, param.Double_1SUM_4, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum5);

            SetTextBlockData(tbDouble_2X_4, param.Double_2X_4, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbDouble_2Y_4, param.Double_2Y_4, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum5);
            SetTextBlockData(tbDouble_2SUM_4, param.Double_2SUM_4, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum5);

            SetTextBlockData(tbDouble_1X_5, param.Double_1X_5, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbDouble_1Y_5, param.Double_1Y_5, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbDouble_1SUM_5, param.Double_1SUM_5, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum6);

            SetTextBlockData(tbDouble_2X_5, param.Double_2X_5, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbDouble_2Y_5, param.Double_2Y_5, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum6);
            SetTextBlockData(tbDouble_2SUM_5, param.Double_2SUM_5, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum6);

            SetTextBlockData(tbDouble_1X_6, param.Double_1X_6, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbDouble_1Y_6, param.Double_1Y_6, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbDouble_1SUM_6, param.Double_1SUM_6, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum7);

            SetTextBlockData(tbDouble_2X_6, param.Double_2X_6, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbDouble_2Y_6, param.Double_2Y_6, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum7);
            SetTextBlockData(tbDouble_2SUM_6, param.Double_2SUM_6, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum7);

            SetTextBlockData(tbDouble_1X_7, param.Double_1X_7, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbDouble_1Y_7, param.Double_1Y_7, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbDouble_1SUM_7, param.Double_1SUM_7, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum8);

            SetTextBlockData(tbDouble_2X_7, param.Double_2X_7, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbDouble_2Y_7, param.Double_2Y_7, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum8);
            SetTextBlockData(tbDouble_2SUM_7, param.Double_2SUM_7, (int)CommonDefine.BigProjectEnum.Middle, (int)CommonDefine.SmallProjectEnum.Enum8);

            // Handlers are reattached only after every control holds the new table's values, so
            // none of the programmatic changes above were written back.
            AddEvent();
        }

        /// <summary>
        /// Subscribes every edit handler and the page-change handler. It must always be paired with
        /// a preceding RemoveEvent; calling it twice without one would subscribe each handler
        /// twice, so every edit would be written twice and each page change would redraw twice.
        /// </summary>
        private void AddEvent()
        {
            tbSequenceNumber.KeyUp += new KeyEventHandler(tbSequenceNumber_KeyUp);
            cbParentNumber.SelectionChanged += new SelectionChangedEventHandler(cbParentNumber_SelectionChanged);
            cbNumber.SelectionChanged += new SelectionChangedEventHandler(cbNumber_SelectionChanged);
            cbPosion.SelectionChanged += new SelectionChangedEventHandler(cbPosion_SelectionChanged);
            cbAttribute.SelectionChanged += new SelectionChangedEventHandler(cbAttribute_SelectionChanged);    
            // The page handler is part of the same attach and detach cycle, so page changes are
            // ignored while a redraw is running.
            m_PageSelectView.PageIndexChanged += m_PageSelectView_PageIndexChanged;
        }

        /// <summary>
        /// Unsubscribes the same handlers that AddEvent attached. A new delegate instance removes
        /// the earlier subscription because delegates compare equal when they share target and
        /// method. Removing a handler that is not attached does nothing, so calling this before any
        /// AddEvent is harmless.
        /// </summary>
        private void RemoveEvent()
        {
            tbSequenceNumber.KeyUp -= new KeyEventHandler(tbSequenceNumber_KeyUp);
            cbParentNumber.SelectionChanged -= new SelectionChangedEventHandler(cbParentNumber_SelectionChanged);
            cbNumber.SelectionChanged -= new SelectionChangedEventHandler(cbNumber_SelectionChanged);
            cbPosion.SelectionChanged -= new SelectionChangedEventHandler(cbPosion_SelectionChanged);
            cbAttribute.SelectionChanged -= new SelectionChangedEventHandler(cbAttribute_SelectionChanged);
            m_PageSelectView.PageIndexChanged -= m_PageSelectView_PageIndexChanged;
        }

        /// <summary>
        /// Copies the whole text into the current table on each key release, so the stored value
        /// follows typing keystroke by keystroke.
        /// </summary>
        void tbSequenceNumber_KeyUp(object sender, KeyEventArgs e)
        {
            // The target table is looked up at event time, so edits go to whichever table is
            // current when the key is released.
            m_PlaneChannelParam.GetCurrentTableParam().SequenceNumber = tbSequenceNumber.Text;
           
        }

        /// <summary>
        /// Choosing a parent stores it, rebuilds the number list for that parent and selects that
        /// list's first entry. Because handlers are attached whenever this runs, that final
        /// selection also fires cbNumber_SelectionChanged and stores the new Number.
        /// </summary>
        void cbParentNumber_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means the selection was cleared rather than a parent chosen. In that
            // case the stored ParentNumber and the number list are left untouched.
            if (cbParentNumber.SelectedIndex != -1)
            {
                m_PlaneChannelParam.GetCurrentTableParam().ParentNumber = cbParentNumber.SelectedItem.ToString();
                // This must run after ParentNumber is stored, because RefreshCmbNumber reads the
                // parent from the TableParam rather than from the combo box.
                RefreshCmbNumber();
                // This replaces the old Number with the first entry of the new list. For example,
                // if the rebuilt list is [a, b], Number becomes a through the cbNumber handler.
                cbNumber.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills cbNumber with the numbers that belong to the current table's stored parent, as
        /// returned by CommonDefine.GetNumberList. Empty entries are dropped. When no parent is
        /// stored, the list is left empty. Callers decide what gets selected afterwards.
        /// </summary>
        private void RefreshCmbNumber()
        {
            TableParam param = m_PlaneChannelParam.GetCurrentTableParam();
            // When called from the parent handler, clearing can raise cbNumber_SelectionChanged
            // with an empty list. That handler's Items.Count guard makes it return without reading
            // SelectedItem.
            cbNumber.Items.Clear();
            // With no parent there is nothing to look up, so cbNumber stays empty.
            if (!String.IsNullOrEmpty(param.ParentNumber))
            {
                // The lookup uses the stored parent string. The result may contain empty entries,
                // which are skipped below.
                string[] strArr = CommonDefine.GetNumberList(param.ParentNumber);
                foreach (string str in strArr)
                {
                    if (!String.IsNullOrEmpty(str))
                    {
                        cbNumber.Items.Add(str);
                    }
                }
            }
           
        }

        /// <summary>
        /// Stores the chosen number in the current table.
        /// </summary>
        void cbNumber_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This guard covers the moment after RefreshCmbNumber clears the list while handlers
            // are attached. The handler then runs with no items, and returning keeps the
            // previously stored Number until SelectedIndex = 0 picks a new one.
            if (cbNumber.Items.Count == 0) return;
            m_PlaneChannelParam.GetCurrentTableParam().Number = cbNumber.SelectedItem.ToString();
        }

        /// <summary>
        /// Stores the chosen position text in the current table. The list comes from InitControl
        /// and is the same for every page.
        /// </summary>
        void cbPosion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_PlaneChannelParam.GetCurrentTableParam().Posion = cbPosion.SelectedItem.ToString();
        }

        /// <summary>
        /// Stores the chosen attribute text in the current table. It works the same way as
        /// position.
        /// </summary>
        void cbAttribute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_PlaneChannelParam.GetCurrentTableParam().Attribute = cbAttribute.SelectedItem.ToString();
        }

        /// <summary>
        /// Switches the shared current table and redraws everything from it. Only the id is changed
        /// here; the data of the previous table is not touched. Any edit made afterwards goes to
        /// the newly selected table.
        /// </summary>
        public void m_PageSelectView_PageIndexChanged(int pageIndex)
        {
            // pageIndex is converted to a zero-based table id by subtracting one. For example,
            // page 1 gives id 0 and page 5 gives id 4.
            m_PlaneChannelParam.m_CurrentTableId = pageIndex - 1;
            // RefreshAllData detaches and reattaches this handler along with the others while the
            // redraw runs.
            RefreshAllData();
        }

        /// <summary>
        /// Detaches every handler so that the page selector and input controls stop calling into
        /// this instance. Calling it more than once is harmless because removing a handler that is
        /// not attached does nothing.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
        }
    }
}
