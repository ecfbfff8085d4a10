/*
 * Edits how each signal port's WpfMatchChn rows pair MachineID_43018 values with EX1629 values.
 * InitGroup asks the hardware for the ports, creates one radio button per port that reports a
 * machine ID, and loads that port's rows into the shared m_lstWpfMatchChn. Choosing a button shows
 * only that port's rows in the grid, through the same GetCurrentMachineChn filter that the
 * auto-fill and OK handlers use. OK turns each port's rows into a text list of pairs, saves it per
 * port, hands the whole list to DemarcateEnv and closes the window.
 */
using DH.Xml;
using DH;
namespace DORVAREN.Demarcate
{
    using ObdeVio;
    using FenbeVel;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MatchChnWindow : DHWindow
    {
        // Fields
        private List<WpfMatchChn> m_lstWpfMatchChn;
        /// <summary>
        /// One-based port indexes, one per reported port, including ports without a machine ID, so
        /// OK saves an empty value for those.
        /// </summary>
        private List<int> m_lstPortId;

        // Methods
        public MatchChnWindow()
        {
            InitializeComponent();
            m_lstWpfMatchChn = new List<WpfMatchChn>();
            m_lstPortId = new List<int>();
            // The lists are created before InitGroup because InitGroup clears and fills them.
            InitGroup();
        }

        /// <summary>
        /// Renumbers EX1629 from one selected cell: each row of the same port whose ID is greater
        /// keeps the same offset. For example, a selected cell with ID 3 and EX 10 gives a row with
        /// ID 5 an EX of 10 + 5 - 3 = 12.
        /// </summary>
        private void btnAuto_Click(object sender, RoutedEventArgs e)
        {
            IList<DataGridCellInfo> selectedCells = m_DataGrid.SelectedCells;
            // Runs only when exactly one cell is selected; selecting several cells, or none, does
            // nothing.
            if (selectedCells.Count == 1)
            {
                DataGridCellInfo info = selectedCells[0];
                int displayIndex = info.Column.DisplayIndex;
                WpfMatchChn item = selectedCells[0].Item as WpfMatchChn;
                int machineID_43018_ = 0;
                int eX1629_ = 0;
                // Display column 1 holds the first pair and column 3 the second; a cell in any
                // other column stops the method without changes.
                if (displayIndex == 1)
                {
                    machineID_43018_ = item.MachineID_43018_1;
                    eX1629_ = item.EX1629_1;
                }
                else
                {
                    if (displayIndex != 3)
                    {
                        return;
                    }
                    machineID_43018_ = item.MachineID_43018_2;
                    eX1629_ = item.EX1629_2;
                }
                // Both pairs of every row are checked against the same reference ID; values at or
                // below it stay unchanged.
                foreach (WpfMatchChn chn2 in GetCurrentMachineChn(item.PortID))
                {
                    if (chn2.MachineID_43018_1 > machineID_43018_)
                    {
                        chn2.EX1629_1 = (eX1629_ + chn2.MachineID_43018_1) - machineID_43018_;
                    }
                    if (chn2.MachineID_43018_2 > machineID_43018_)
                    {
                        chn2.EX1629_2 = (eX1629_ + chn2.MachineID_43018_2) - machineID_43018_;
                    }
                }
            }
        }

        private void btnChangeMachine_Click(object sender, RoutedEventArgs e)
        {
            RadioButton button = sender as RadioButton;
            // Tag holds the boxed one-based port index that InitGroup set, so the cast fails if
            // another type is stored there.
            int tag = (int)button.Tag;
            m_DataGrid.ItemsSource = GetCurrentMachineChn(tag);
            // Refresh redraws rows whose values changed in place, such as after auto-fill.
            m_DataGrid.Items.Refresh();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            foreach (int portId in m_lstPortId)
            {
                List<WpfMatchChn> currentMachineChn = GetCurrentMachineChn(portId);
                string AIMatchValue = "";
                foreach (WpfMatchChn chn2 in currentMachineChn)
                {
                    // Each row adds two "ID,EX;" entries, so IDs 1 and 2 with EX 10 and 11 give
                    // "1,10;2,11;".
                    AIMatchValue = string.Concat(new object[] { AIMatchValue, chn2.MachineID_43018_1, ",", chn2.EX1629_1, ";" });
                    AIMatchValue = string.Concat(new object[] { AIMatchValue, chn2.MachineID_43018_2, ",", chn2.EX1629_2, ";" });
                }
                WpfMatchChn.SaveParameter(portId, AIMatchValue);
            }
            DemarcateEnv.Instance.SetlstWpfMatchChn(m_lstWpfMatchChn);
            base.Close();
        }

        private List<WpfMatchChn> GetCurrentMachineChn(int portid)
        {
            return m_lstWpfMatchChn.FindAll(F => F.PortID == portid);
        }

        public void Dispose()
        {
        }

        private void InitGroup()
        {
            List<int> lstPortId;
            int boundRate;
            if (DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate((int)SignalSourceHelper.GetSignalSourceType(), out lstPortId, out boundRate))
            {
                List<RadioButton> list = new List<RadioButton>();
                spMachine.Children.Clear();
                m_lstPortId.Clear();
                m_lstWpfMatchChn.Clear();
                int machineId = 0;
                for (int i = 0; i < lstPortId.Count; i++)
                {
                    // Hardware ports are zero-based; the window stores and saves them as one-based
                    // indexes.
                    int index = lstPortId[i] + 1;
                    RadioButton item = new RadioButton();
                    item.Tag = index;
                    m_lstPortId.Add(index);
                    // Ports that report no machine ID get no button and load no rows.
                    if (DemarcateEnv.Instance.HardWare.GetStrainSignalMachineID(index, out machineId))
                    {
                        // The reported ID is zero-based; the one-based number is shown in the
                        // label and stored in TabIndex for sorting.
                        machineId++;
                        string str = string.Format(MultiLanguage.GetText(0x8cb4), machineId);
                        item.TabIndex = machineId;
                        item.Content = str;
                        item.Style = base.TryFindResource("RadioButtonStyle") as Style;
                        item.Click += new RoutedEventHandler(btnChangeMachine_Click);
                        item.Height = 22.0;
                        item.Width = 80.0;
                        item.Margin = new Thickness(10.0, 0.0, 10.0, 2.0);
                        list.Add(item);
                        item.GroupName = "GpMachines";
                        m_lstWpfMatchChn.AddRange(WpfMatchChn.ReadParameter(index, machineId));
                    }
                }
                // Buttons are sorted by machine number, not by port order.
                list.Sort(new Comparison<RadioButton>(SortMachine));
                list.ForEach(F => {
                    spMachine.Children.Add(F);
                });
                if (list.Count > 0)
                {
                    list[0].IsChecked = true;
                    // Setting IsChecked in code does not raise Click, so the handler is called
                    // directly to fill the grid. It reads only sender, so the null event argument
                    // is harmless.
                    btnChangeMachine_Click(list[0], null);
                }
            }
        }

        /// <summary>
        /// Ascending comparison on TabIndex, which holds the one-based machine number.
        /// </summary>
        private int SortMachine(RadioButton control1, RadioButton control2)
        {
            if (control1.TabIndex > control2.TabIndex)
            {
                return 1;
            }
            if (control1.TabIndex < control2.TabIndex)
            {
                return -1;
            }
            return 0;
        }
    }
}
