/*
 * Edits the settings of one batch calculation group through a WPF panel. SetInterface must be
 * called first: it stores the analysis, signal lookup and project, makes sure the analysis has a
 * group (creating one when the list is empty) and builds the UI from that group. Three trees are
 * built. Two come from the group's input signals, split by meter type 6 and 5. The third lists the
 * destination signals of the group's algorithms. Parameter boxes write back to m_Group on Return
 * or lost focus and restore the stored value on bad input. OK links the checked inputs to the
 * group, Reset clears the checks and deletes the algorithms, and each ends by rebuilding the
 * destination tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;


namespace Algorithm
{
    /// <summary>
    /// Marks a tree node as either a channel-group parent (Machine) or a leaf that carries a
    /// Signal; the checkbox handlers branch on this to decide between cascading down and
    /// recomputing the parent.
    /// </summary>
    public enum NodeType
    {
        Machine,
        Signal,
    }

    public partial class MainPanel : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// Filled by an as-cast in SetInterface, so the analysis passed in must be an
        /// AnalysisBatchvalCal, because InitGroup reads its Groups right away.
        /// </summary>
        private AnalysisBatchvalCal m_Analysis;
        private ILookupSignal m_lookupSignal;
        private IProject m_Project;
        /// <summary>
        /// The group that every handler reads from and writes to; after InitGroup it is always the
        /// analysis's first group.
        /// </summary>
        private BatchvalCalGroup m_Group;

        /// <summary>
        /// Parent nodes for meter type 6 signals, at most one per channel group ID, bound to
        /// treeViewYB.
        /// </summary>
        List<Node> m_lstYBItems;
        /// <summary>
        /// Parent nodes for meter type 5 signals, bound to treeViewYL; their own checkboxes are
        /// collapsed.
        /// </summary>
        List<Node> m_lstYLItems;
        /// <summary>
        /// Parent nodes for the algorithms' destination signals, one per channel group ID, bound to
        /// treeViewVir.
        /// </summary>
        List<Node> m_lstVirItems;

        //合法的步长有，0.5s、1s、1.5s、2s、2.5s、3s、3.5s、4s、4.5s、5s
        private List<double> m_lstExistStep = new List<double>() { 0.5, 1.0, 1.5, 2.0, 2.5, 3.0, 3.5, 4.0, 4.5, 5.0 };

        /// <summary>
        /// The node lists are created here, before SetInterface, so the init methods can Clear them
        /// without a null check.
        /// </summary>
        public MainPanel()
        {
            InitializeComponent();
            m_lstYBItems = new List<Node>();
            m_lstYLItems = new List<Node>();
            m_lstVirItems = new List<Node>();
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// The order matters: InitGroup must set m_Group before InitUI, because every init and
        /// handler method reads it.
        /// </summary>
        public void SetInterface(Analysis _analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            m_Analysis = _analysis as AnalysisBatchvalCal;
            m_lookupSignal = _ilookupSignal;
            m_Project = _iproject;

            InitGroup();

            InitUI();
        }

        /// <summary>
        /// When the analysis has no groups, one is created first; in both cases the field is then
        /// read back from Groups[0].
        /// </summary>
        private void InitGroup()
        {
            if (m_Analysis.Groups.Count == 0)
                CreateFFTAlarmGroup();

            m_Group = m_Analysis.Groups[0] as BatchvalCalGroup;
        }

        /// <summary>
        /// Only a newly created group gets m_Project assigned here; an existing group keeps the
        /// value it already had.
        /// </summary>
        private void CreateFFTAlarmGroup()
        {
            m_Group = m_Analysis.CreateGroup(0) as BatchvalCalGroup;
            m_Group.m_Project = m_Project;
        }

        /// <summary>
        /// Handlers are detached while controls are filled, so setting Text, ItemsSource and
        /// SelectedIndex does not fire handlers that would write straight back into the group.
        /// Detaching before attaching also stops a repeated InitUI from subscribing twice.
        /// </summary>
        private void InitUI()
        {
            RemoveEvent();
            InitInputTree();
            InitVir();
            InitAlgorithmParamUI();
            AddEvent();
        }

        private void InitAlgorithmParamUI()
        {
            // units is the group's own list, so the insert changes the group's data. The Contains
            // check keeps a second call from adding the empty-unit entry again.
            List<string> units = m_Group.m_CanSelUnits;
            string strNull = MultiLanguage.GetText(52994);
            if (!units.Contains(strNull))
                units.Insert(0, strNull);
            txtUnit.ItemsSource = units;
            txtUnit.Text = m_Group.GetUnit();

            cmbDOChn.Items.Clear();
            // Offers eight DO channel entries, indexes 0 to 7; the list index itself is the
            // channel ID stored in the group.
            for (int i = 0; i < 8; i++)
            {
                this.cmbDOChn.Items.Add(string.Format(MultiLanguage.GetText(52993), i));
            }
            this.cmbDOChn.SelectedIndex = m_Group.GetChannelID();

            this.tbTrigKeepTime.Text = m_Group.GetTrigKeepTime().ToString();
            this.tbAlarmValue.Text = m_Group.GetAlarmValue().ToString();
            this.tbOutKeepTime.Text = m_Group.GetOutKeepTime().ToString();
            // The selected index is used directly as the stored output type value, both here and
            // in cbOutTypeValue_SelectionChanged.
            this.cbOutTypeValue.SelectedIndex = m_Group.GetOutTypeValue();
            this.tbDeltaTime.Text = m_Group.GetDeltaTime().ToString();
        }

        /// <summary>
        /// Must detach exactly the handlers AddEvent attaches. Removing a delegate that was never
        /// added does nothing, so this is also harmless on the first InitUI.
        /// </summary>
        private void RemoveEvent()
        {
            this.cmbDOChn.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.cmbDOChn_SelectionChanged);
            this.tbTrigKeepTime.LostFocus -= new System.Windows.RoutedEventHandler(this.tbTrigKeepTime_LostFocus);
            this.tbTrigKeepTime.KeyDown -= new System.Windows.Input.KeyEventHandler(this.tbTrigKeepTime_KeyDown);


            this.tbAlarmValue.LostFocus -= new System.Windows.RoutedEventHandler(this.tbAlarmValue_LostFocus);
            this.tbAlarmValue.KeyDown -= new System.Windows.Input.KeyEventHandler(this.tbAlarmValue_KeyDown);

            this.cbOutTypeValue.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.cbOutTypeValue_SelectionChanged);

            this.tbOutKeepTime.LostFocus -= new System.Windows.RoutedEventHandler(this.tbOutKeepTime_LostFocus);
            this.tbOutKeepTime.KeyDown -= new System.Windows.Input.KeyEventHandler(this.tbOutKeepTime_KeyDown);


            this.tbDeltaTime.LostFocus -= new System.Windows.RoutedEventHandler(this.tbDeltaTime_LostFocus);
            this.tbDeltaTime.KeyDown -= new System.Windows.Input.KeyEventHandler(this.tbDeltaTime_KeyDown);

            this.txtUnit.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.txtUnit_SelectionChanged);
            this.txtUnit.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(WpfExtFun.cmbUnit_PreviewKeyDown);
            this.txtUnit.LostFocus -= new RoutedEventHandler(this.txtUnit_LostFocus);

        }

        private void AddEvent()
        {
            this.cmbDOChn.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbDOChn_SelectionChanged);
            this.tbTrigKeepTime.LostFocus += new System.Windows.RoutedEventHandler(this.tbTrigKeepTime_LostFocus);
            this.tbTrigKeepTime.KeyDown += new System.Windows.Input.KeyEventHandler(this.tbTrigKeepTime_KeyDown);


            this.tbAlarmValue.LostFocus += new System.Windows.RoutedEventHandler(this.tbAlarmValue_LostFocus);
            this.tbAlarmValue.KeyDown += new System.Windows.Input.KeyEventHandler(this.tbAlarmValue_KeyDown);

            this.cbOutTypeValue.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cbOutTypeValue_SelectionChanged);

            this.tbOutKeepTime.LostFocus += new System.Windows.RoutedEventHandler(this.tbOutKeepTime_LostFocus);
            this.tbOutKeepTime.KeyDown += new System.Windows.Input.KeyEventHandler(this.tbOutKeepTime_KeyDown);


            this.tbDeltaTime.LostFocus += new System.Windows.RoutedEventHandler(this.tbDeltaTime_LostFocus);
            this.tbDeltaTime.KeyDown += new System.Windows.Input.KeyEventHandler(this.tbDeltaTime_KeyDown);

            this.txtUnit.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.txtUnit_SelectionChanged);
            this.txtUnit.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(WpfExtFun.cmbUnit_PreviewKeyDown);
            this.txtUnit.LostFocus += new RoutedEventHandler(this.txtUnit_LostFocus);
        }

        /// <summary>
        /// Handles picking a unit from the list. Selecting the unit that is already stored returns
        /// early, so UpdateGroup runs only on a real change.
        /// </summary>
        private void txtUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txtUnit.SelectedItem != null)
            {
                string str = txtUnit.SelectedItem.ToString();
                if (m_Group.GetUnit() == str)
                    return;
                if (m_Group != null)
                {
                    m_Group.SetUnit(str);
                    m_Group.UpdateGroup();
                }
            }
        }

        /// <summary>
        /// Handles text typed into the unit box, which may not be in the list. It writes the unit
        /// and calls UpdateGroup only when the text differs from the stored unit.
        /// </summary>
        private void txtUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_Group == null)
                return;
            string str = txtUnit.Text;
            if (m_Group.GetUnit() == str)
                return;
            m_Group.SetUnit(str);
            m_Group.UpdateGroup();
        }

        /// <summary>
        /// Return commits the value by calling the LostFocus handler with null args, which that
        /// handler never reads, so focus does not have to leave the box.
        /// </summary>
        private void tbOutKeepTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.tbOutKeepTime_LostFocus(sender, null);
        }
        /// <summary>
        /// There is no range check. For example, "2.5" is stored as 2.5, while "abc" fails TryParse
        /// and the box shows the group's current value again. Parsing uses the current culture.
        /// </summary>
        private void tbOutKeepTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.tbOutKeepTime.Text;
            double value;
            if (double.TryParse(str, out value))
            {
                m_Group.SetOutKeepTime(value);
            }
            else
            {
                this.tbOutKeepTime.Text = m_Group.GetOutKeepTime().ToString();
            }
        }

        /// <summary>
        /// Every selection change is written at once, with no comparison against the stored value.
        /// </summary>
        private void cbOutTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = this.cbOutTypeValue.SelectedIndex;
            m_Group.SetOutTypeValue(index);
        }

        private void tbAlarmValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.tbAlarmValue_LostFocus(sender, null);
        }
        /// <summary>
        /// Same parse-or-revert pattern as the output keep time: text that parses is stored as the
        /// alarm value, otherwise the stored value is shown again.
        /// </summary>
        private void tbAlarmValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.tbAlarmValue.Text;
            double value;
            if (double.TryParse(str, out value))
            {
                m_Group.SetAlarmValue(value);
            }
            else
            {
                this.tbAlarmValue.Text = m_Group.GetAlarmValue().ToString();
            }
        }

        private void tbTrigKeepTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.tbTrigKeepTime_LostFocus(sender, null);
        }
        /// <summary>
        /// Same parse-or-revert pattern; the trigger keep time is accepted with no range check.
        /// </summary>
        private void tbTrigKeepTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.tbTrigKeepTime.Text;
            double value;
            if (double.TryParse(str, out value))
            {
                m_Group.SetTrigKeepTime(value);
            }
            else
            {
                this.tbTrigKeepTime.Text = m_Group.GetTrigKeepTime().ToString();
            }
        }

        private void tbDeltaTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                this.tbDeltaTime_LostFocus(sender, null);
        }
        /// <summary>
        /// Two checks apply: the text must parse, and the number must exactly equal an entry of
        /// m_lstExistStep. For example, "1.50" parses to 1.5 and is stored, "1.2" parses but is not
        /// listed so the box reverts, and "abc" reverts too.
        /// </summary>
        private void tbDeltaTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.tbDeltaTime.Text;
            double value;
            if (double.TryParse(str, out value))
            {
                if (!m_lstExistStep.Contains(value))
                {
                    this.tbDeltaTime.Text = m_Group.GetDeltaTime().ToString();
                    return;
                }
                m_Group.SetDeltaTime(value);
                
            }
            else
            {
                this.tbDeltaTime.Text = m_Group.GetDeltaTime().ToString();
            }
        }
        /// <summary>
        /// The combo index is stored as the DO channel ID; the combo holds entries 0 to 7.
        /// </summary>
        private void cmbDOChn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = this.cmbDOChn.SelectedIndex;
            this.m_Group.SetChannelID( index);

        }

        /// <summary>
        /// Builds the two input trees. First it gathers the source signals of all the group's
        /// algorithms, so that those leaves start checked. It then resolves the group's input
        /// signal IDs for index 0 to Signal objects and files each one under a parent for its
        /// channel group.
        /// </summary>
        private void InitInputTree()
        {
            m_lstYBItems.Clear();
            m_lstYLItems.Clear();
            List<Signal> lstUsedSignal = new List<Signal>();
            foreach (DHAlgorithm item in m_Group.Algorithms)
            {
                if (item.SourceSignals.Count > 0)
                {
                    lstUsedSignal.AddRange(item.SourceSignals);
                }
            }
            List<int> lstSignalID = m_Group.GetInputSignalID(0);
            List<Signal> lstSignal = new List<Signal>();
            // The list is passed by ref, so FindSignal can replace it; the null case is guarded
            // just after.
            m_lookupSignal.FindSignal(lstSignalID, ref lstSignal, true, false);
            if (lstSignal == null)
                lstSignal = new List<Signal>();

            foreach (Signal signal in lstSignal)
            {
                int groupchannelid = signal.GetChannelGroupID();
                int metertype = signal.GetMeterageType();
                Node parentNode = null;

                // Meter type 6 goes to the YB tree and meter type 5 to the YL tree. A signal of
                // any other type gets no parent and is skipped at the parentNode check below.
                if (metertype == 6)
                {
                    parentNode = m_lstYBItems.Find((Node F) => groupchannelid == F.GroupChannelID);
                    if (parentNode == null)
                    {
                        parentNode = new Node();

                        parentNode.GroupChannelID = groupchannelid;

                        // The displayed number is 1-based, so channel group ID 0 is formatted into
                        // the text as 1.
                        parentNode.SignalName = string.Format(MultiLanguage.GetText(52989), groupchannelid + 1);
                        parentNode.Type = NodeType.Machine;
                        m_lstYBItems.Add(parentNode);
                    }
                }
                else if (metertype == 5)
                {
                    parentNode = m_lstYLItems.Find((Node F) => groupchannelid == F.GroupChannelID);
                    if (parentNode == null)
                    {
                        parentNode = new Node();
                        parentNode.IsCheckboxVisible = System.Windows.Visibility.Collapsed;
                        parentNode.GroupChannelID = groupchannelid;

                        parentNode.SignalName = string.Format(MultiLanguage.GetText(52989), groupchannelid + 1);
                        parentNode.Type = NodeType.Machine;
                        m_lstYLItems.Add(parentNode);

                    }
                }

                if (parentNode != null)
                {
                    Node childNode = new Node();
                    childNode.SignalName = signal.GetName();
                    childNode.Signal = signal;
                    childNode.Type = NodeType.Signal;

                    childNode.ParentNode = parentNode;
                    childNode.GroupChannelID = parentNode.GroupChannelID;
                    // A leaf starts checked when its signal is among the algorithms' source
                    // signals, using List.Contains against the signals returned by FindSignal.
                    if (lstUsedSignal.Contains(signal))
                        childNode.IsChecked = true;

                    parentNode.Nodes.Add(childNode);

                }

            }
            // Sets each YB parent's check from its children. A parent with 3 leaves of which 2 are
            // checked stays unchecked, and one with all 3 checked becomes checked. YL parents are
            // not updated because their checkbox is hidden.
            for (int i = 0; i < m_lstYBItems.Count; i++)
            {
                    if (m_lstYBItems[i].Nodes.Count > 0)
                        SetParentNodeChecked(m_lstYBItems[i].Nodes[0]);
            }
            // The lists do not raise change notifications, so Items.Refresh makes the trees show
            // the rebuilt nodes.
            this.treeViewYB.ItemsSource = m_lstYBItems;
            this.treeViewYB.Items.Refresh();

            this.treeViewYL.ItemsSource = m_lstYLItems;
            this.treeViewYL.Items.Refresh();

           
        }

        /// <summary>
        /// Builds the destination tree from the DesSignals of all algorithms, grouped by channel
        /// group ID. A leaf's check state comes from the group's selected-channel map, not from the
        /// signals themselves.
        /// </summary>
        private void InitVir()
        {
            m_lstVirItems.Clear();

            List<Signal> lstUsedSignal = new List<Signal>();
            foreach (DHAlgorithm item in m_Group.Algorithms)
            {
                if (item.DesSignals.Count > 0)
                {
                    lstUsedSignal.AddRange(item.DesSignals);
                }
            }

            Dictionary<int, List<int>> dicGChnSignalCount = m_Group.GetSelChn();
            foreach (Signal signal in lstUsedSignal)
            {
                int groupchannelid = signal.GetChannelGroupID();
                Node grandNode = m_lstVirItems.Find((Node F) => groupchannelid == F.GroupChannelID);
                if (grandNode == null)
                {
                    grandNode = new Node();
                    grandNode.GroupChannelID = groupchannelid;

                    grandNode.SignalName = string.Format(MultiLanguage.GetText(52989), groupchannelid + 1);
                    grandNode.Type = NodeType.Machine;
                    m_lstVirItems.Add(grandNode);

                }

                Node childNode = new Node();
                childNode.SignalName = signal.GetName();
                childNode.Signal = signal;
                childNode.Type = NodeType.Signal;

                childNode.ParentNode = grandNode;

                List<int> lstChannelID;
                // The map is keyed by channel group ID and holds channel IDs. For example, with
                // {2: [5, 7]}, a signal in group 2 with channel 7 starts checked, while a signal
                // in group 3 does not.
                if (dicGChnSignalCount.TryGetValue(groupchannelid, out lstChannelID) && lstChannelID.Contains(signal.GetChannelID()))
                    childNode.IsChecked = true;
                grandNode.Nodes.Add(childNode);
            }



            for (int i = 0; i < m_lstVirItems.Count; i++)
            {
                if (m_lstVirItems[i].Nodes.Count > 0)
                    SetParentNodeChecked(m_lstVirItems[i].Nodes[0]);
            }


            this.treeViewVir.ItemsSource = m_lstVirItems;
            this.treeViewVir.Items.Refresh();
        }


        /// <summary>
        /// Checking a YB parent sets all its leaves to the same state, and checking a leaf
        /// recomputes its parent. Nothing is written to the group until OK is pressed.
        /// </summary>
        private void ybCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            Node node = checkBox.DataContext as Node;
            bool isCheck = checkBox.IsChecked ?? false;

            if (node.Type == NodeType.Machine)
            {
                node.Nodes.ForEach((Node F) => F.IsChecked = isCheck);
            }
            else
            {
                SetParentNodeChecked(node);
            }
        }

        /// <summary>
        /// Keeps at most one YL leaf checked: checking a leaf unchecks every other leaf under every
        /// YL parent. Unchecking a leaf changes nothing else, so zero checked leaves is possible.
        /// </summary>
        private void ylCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            Node node = checkBox.DataContext as Node;
            bool isCheck = checkBox.IsChecked ?? false;

            if (isCheck)
            {
                foreach (Node grdNode in m_lstYLItems)
                {
                    foreach (Node item in grdNode.Nodes)
                    {
                        if (item != node)
                            item.IsChecked = false;
                    }
                }
            }

        }

        /// <summary>
        /// Applies the same cascade as the YB tree, then rebuilds the whole channel map from every
        /// checked leaf and stores it with SetSelChn at once. Groups with no checked leaf are left
        /// out, and Dictionary.Add does not meet duplicate keys because InitVir creates one parent
        /// per group ID.
        /// </summary>
        private void virCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            Node node = checkBox.DataContext as Node;
            bool isCheck = checkBox.IsChecked ?? false;

            if (node.Type == NodeType.Machine)
            {
                node.Nodes.ForEach((Node F) => F.IsChecked = isCheck);
            }
            else
            {
                SetParentNodeChecked(node);
            }

            Dictionary<int, List<int>> dicGChannelChkSignal = new Dictionary<int, List<int>>();
            foreach (Node item in m_lstVirItems)
            {
                List<int> lstChnID = new List<int>();
                foreach (Node grdItem in item.Nodes)
                {
                    if (grdItem.IsChecked)
                    {
                        lstChnID.Add(grdItem.Signal.GetChannelID());
                    }
                }
                if (lstChnID.Count > 0)
                    dicGChannelChkSignal.Add(item.GroupChannelID, lstChnID);
            }
            m_Group.SetSelChn(dicGChannelChkSignal);
        }

        /// <summary>
        /// Takes a leaf, so ParentNode must be set. The parent ends up checked only when none of
        /// its leaves is unchecked; one unchecked leaf breaks out and clears it.
        /// </summary>
        private void SetParentNodeChecked(Node childNode)
        {
            Node parentNode = childNode.ParentNode;
            bool isChecked = true;
            foreach (Node grdItem in parentNode.Nodes)
            {
                if (grdItem.IsChecked == false)
                {
                    isChecked = false;
                    break;
                }
            }
            parentNode.IsChecked = isChecked;
        }

        /// <summary>
        /// Collects every checked YB leaf as a source, with its channel group ID listed once, and
        /// the checked YL leaf as the phase signal.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            List<int> lstChn = new List<int>();
            List<Signal> lstSource = new List<Signal>();

            foreach (Node meterNode in m_lstYBItems)
            {
                foreach (Node grdItem in meterNode.Nodes)
                {
                    if (grdItem.IsChecked)
                    {
                        lstSource.Add(grdItem.Signal);
                        if (!lstChn.Contains(grdItem.GroupChannelID))
                        {
                            lstChn.Add(grdItem.GroupChannelID);
                        }
                    }
                }
            }

            Signal phaseSignal = null;
            foreach (Node meterNode in m_lstYLItems)
            {
                foreach (Node grdItem in meterNode.Nodes)
                {
                    if (grdItem.IsChecked)
                    {
                        phaseSignal = grdItem.Signal;
                        // The break leaves only the inner loop, so if leaves under several YL
                        // parents were checked, the one found last is used.
                        break;
                    }
                }
            }

            // Both checks show a warning and return before anything is linked: first for no source
            // signal, then for no phase signal.
            if (lstSource.Count == 0)
            {
                DHMsgBox.Show(52990, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }
            if (phaseSignal==null)
            {
                DHMsgBox.Show(52991, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            // The phase signal is appended after all sources, while lstChn holds only the channel
            // group IDs of the YB sources.
            lstSource.Add(phaseSignal);
            m_Group.LinkSourceSignal(lstSource, lstChn);
            // Rebuilds the destination tree so it shows the group's algorithms after linking.
            InitVir();
        }


        /// <summary>
        /// Clears the checks on both input trees, parents included, then deletes the group's
        /// algorithms. DelAlgorithm is also called on any algorithm still left in the collection,
        /// and InitVir rebuilds the destination tree from what remains.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            foreach (Node item in m_lstYBItems)
            {
                item.IsChecked = false;
                foreach (Node item2 in item.Nodes)
                {
                    item2.IsChecked = false;
                }
            }
            foreach (Node item in m_lstYLItems)
            {
                item.IsChecked = false;
                foreach (Node item2 in item.Nodes)
                {
                    item2.IsChecked = false;
                }
            }
            m_Group.DeleteAllAlgorithm();
            foreach (DHAlgorithm alg in m_Group.Algorithms)
            {
                alg.DelAlgorithm();
            }
            InitVir();
        }
    }
}
