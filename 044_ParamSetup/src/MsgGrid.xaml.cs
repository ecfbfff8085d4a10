/*
 * Shows a list of messages in a DataGrid, where each row can expand into a details area holding a
 * nested channel grid. SetParam loads the bound collection and stores the controller, hardware and
 * view references that later handlers pass on. Loaded rows are tracked so that expander events can
 * find a message's row and toggle its details. Hover popups switch ID display between hex and
 * decimal or turn every channel on or off. Channel and name edits are pushed through the item's
 * Modify methods and then ChangeChannelInfo, so SetParam must run before these handlers are used.
 */
namespace ParamSetup
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;

    using Channel;

    using Common;

    public partial class MsgGrid : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Bound as the grid's ItemsSource in the constructor; SetParam clears and refills this
        /// same instance so the binding is never replaced.
        /// </summary>
        private ObservableCollection<WPFMessage> Messages { get; set; }

        /// <summary>
        /// Null until SetParam runs; it is passed unchanged to ChangeChannel.ChangeChannelInfo.
        /// </summary>
        private HardChannel m_HardChannel = null;

        private IHardWareCtrl m_HardWareCtrl;

        private IMainController m_MainController;

        /// <summary>
        /// Current ID display format, passed to the edit window. The constructor sets it to true,
        /// matching the hex default, and ItemsDecimal_Click updates it.
        /// </summary>
        private bool m_IsHex = false;

        /// <summary>
        /// Row containers the grid has loaded and not yet unloaded, kept by the LoadingRow and
        /// UnloadingRow handlers; FindRow searches only these.
        /// </summary>
        private List<DataGridRow> m_lstRow;

        /// <summary>
        /// Its InitUI(false) is called after the edit window is cancelled and when the setup button
        /// is pressed.
        /// </summary>
        private CANView m_CANView;

        public MsgGrid()
        {
            this.InitializeComponent();
            // The collection must exist before it is bound as ItemsSource on the next line.
            this.Messages = new ObservableCollection<WPFMessage>();
            this.datagrid.ItemsSource = this.Messages;
            this.datagrid.LoadingRow += this.datagrid_LoadingRow;
            this.m_IsHex = true;
            this.datagrid.UnloadingRow += this.datagrid_UnloadingRow;
            // Created after the handlers are attached, but before any row can load, because the
            // collection is still empty here.
            this.m_lstRow = new List<DataGridRow>();
        }

        private void datagrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            var dg = e.Row;
            // Only rows that passed through LoadingRow are in the list; others are ignored.
            if (this.m_lstRow.Contains(dg))
            {
                this.m_lstRow.Remove(dg);
            }
        }

        private void datagrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var dg = e.Row;
            this.m_lstRow.Add(dg);
        }

        /// <summary>
        /// Copies the given messages into the bound collection and selects the last one, e.g. three
        /// messages give SelectedIndex 2; an empty list leaves the selection as it was. The stored
        /// references replace any earlier ones.
        /// </summary>
        public void SetParam(List<WPFMessage> messages, HardChannel _channel, IMainController _MainController,
            IHardWareCtrl _hardctrl, CANView canview)
        {
            this.m_HardWareCtrl = _hardctrl;
            this.m_MainController = _MainController;
            this.m_HardChannel = _channel;
            this.m_CANView = canview;
            this.Messages.Clear();
            foreach (var message in messages)
            {
                this.Messages.Add(message);
            }

            if (messages.Count > 0)
            {
                this.datagrid.SelectedIndex = this.Messages.Count - 1;
            }
        }

        /// <summary>
        /// Appends to the bound collection so a new row appears; selection is not changed.
        /// </summary>
        public void AddMessage(WPFMessage message)
        {
            this.Messages.Add(message);
        }

        /// <summary>
        /// Linear search by reference equality on DataContext; returns null when the message has no
        /// loaded row, for example after its row was unloaded.
        /// </summary>
        private DataGridRow FindRow(WPFMessage wPFMessage)
        {
            DataGridRow row = null;
            foreach (var value in this.m_lstRow)
            {
                if (value.DataContext == wPFMessage)
                {
                    row = value;
                    break;
                }
            }

            return row;
        }

        /// <summary>
        /// The expander sits in a row template whose DataContext is the message; expanding shows
        /// that row's details area. Nothing happens if the row is not in m_lstRow.
        /// </summary>
        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander senderEx = sender as Expander;
            if (senderEx != null)
            {
                if (senderEx.DataContext == null)
                {
                    return;
                }

                var item = senderEx.DataContext as WPFMessage;
                var dgRow = this.FindRow(item);
                if (dgRow != null)
                {
                    dgRow.DetailsVisibility = Visibility.Visible;
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Mirror of Expander_Expanded: hides the row's details area and does nothing when the
        /// sender, its DataContext or its loaded row is missing.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            Expander senderEx = sender as Expander;

            if (senderEx == null)
            {
                return;
            }

            if (senderEx.DataContext == null)
            {
                return;
            }

            var item = senderEx.DataContext as WPFMessage;
            var dgRow = this.FindRow(item);
            if (dgRow != null)
            {
                dgRow.DetailsVisibility = Visibility.Collapsed;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T, not the
        /// child itself; returns null on reaching the root.
        /// </summary>
        public T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null)
            {
                return null;
            }

            var parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindVisualParent<T>(parentObject);
            }
        }

        /// <summary>
        /// Depth-first search by Name; the first child whose name matches ends the search, so if
        /// that child is not a T the result is null even if a deeper T has the same name.
        /// </summary>
        public T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);

                    string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
                    if (controlName == name)
                    {
                        return child as T;
                    }
                    else
                    {
                        T result = FindVisualChildByName<T>(child, name);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// MOUSE Enter to open popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeDecimal_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering opens the popup; the click and image handlers toggle it, and leaving the
            // popup or moving away in Grid_MouseMove closes it.
            if (!this.popDecimal.IsOpen)
            {
                this.popDecimal.IsOpen = true;
            }
        }

        /// <summary>
        /// show popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnonChangeDecimal_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.popDecimal.IsOpen = !this.popDecimal.IsOpen;
        }

        private void DecimalImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.popDecimal.IsOpen = !this.popDecimal.IsOpen;
        }

        private void popDecimal_MouseLeave(object sender, MouseEventArgs e)
        {
            this.popDecimal.IsOpen = false;
        }

        /// <summary>
        /// switch the IDs between hex and decimal display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsDecimal_Click(object sender, RoutedEventArgs e)
        {
            // Position of the clicked entry in the popup list: 0 selects hex and 1 selects
            // decimal. Any other index leaves the IDs unchanged but still refreshes the view.
            int index = this.ItemsDecimal.Items.IndexOf(e.OriginalSource);
            if (index == 0)
            {
                foreach (var message in this.Messages)
                {
                    // A HexaId of "1a" is shown as "1Ah"; channel IDs use HexId without a suffix.
                    message.ShowID = message.HexaId.ToUpper() + "h";
                    foreach (var channel in message.LstChannel)
                    {
                        channel.ShowID = channel.HexId;
                    }
                }

                this.m_IsHex = true;
            }
            else if (index == 1)
            {
                foreach (var message in this.Messages)
                {
                    message.ShowID = message.ID.ToString();
                    foreach (WPFChannel channel in message.LstChannel)
                    {
                        channel.ShowID = channel.DDId.ToString();
                    }
                }

                this.m_IsHex = false;
            }

            // Forces the grid to re-read every item so the new ShowID values appear.
            CollectionView cvs = this.datagrid.Items;
            cvs.Refresh();
        }

        /// <summary>
        /// MOUSE Enter to open popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnONOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.popONOff.IsOpen)
            {
                this.popONOff.IsOpen = true;
            }
        }

        /// <summary>
        /// show popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnONOff_Click(object sender, RoutedEventArgs e)
        {
            this.popONOff.IsOpen = !this.popONOff.IsOpen;
        }

        private void ONOffImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.popONOff.IsOpen = !this.popONOff.IsOpen;
        }

        private void popONOff_MouseLeave(object sender, MouseEventArgs e)
        {
            popONOff.IsOpen = false;
        }

        /// <summary>
        /// Copies the grid's current multi-selection into a new list in selection order.
        /// </summary>
        List<WPFMessage> GetSelectMessages()
        {
            List<WPFMessage> messages = new List<WPFMessage>();
            foreach (WPFMessage item in this.datagrid.SelectedItems)
            {
                messages.Add(item);
            }

            return messages;
        }

        /// <summary>
        /// switch all channels on or off
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsONOff_Click(object sender, RoutedEventArgs e)
        {
            // Entry 0 sets every channel of every message to status 1 and entry 1 sets it to 0.
            // Each channel is pushed separately, and ChangeChannelInfo runs once afterwards for
            // any index.
            int index = this.ItemsONOff.Items.IndexOf(e.OriginalSource);
            switch (index)
            {
                case 0: // OPEN ALL
                    {
                        foreach (WPFMessage item in this.Messages)
                        {
                            foreach (WPFChannel channel in item.LstChannel)
                            {
                                channel.ChnStatus = 1;
                                channel.ModifyCANSignalParam(ChannelParamType.Channel_Status);
                            }
                        }
                    }

                    break;
                case 1: // CLOSE ALL
                    {
                        foreach (WPFMessage message in this.Messages)
                        {
                            foreach (WPFChannel channel in message.LstChannel)
                            {
                                channel.ChnStatus = 0;
                                channel.ModifyCANSignalParam(ChannelParamType.Channel_Status);
                            }
                        }
                    }

                    break;
                default:
                    break;
            }

            this.ChangeChannelInfo();
        }

        private void MsgName_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the name by reusing the lost-focus logic; e is passed as null because
            // that handler never reads it.
            if (e.Key == Key.Return)
            {
                this.MsgName_LostFocus(sender, null);
            }
        }

        private void MsgName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbox = sender as TextBox;

            if (tbox == null)
            {
                return;
            }

            WPFMessage item = null;
            if (!(tbox.DataContext is WPFMessage))
            {
                return;
            }
            else
            {
                item = tbox.DataContext as WPFMessage;
            }

            string msgname = tbox.Text;
            // An empty name is rejected with a localized message and the text box is reset to the
            // stored name.
            if (string.IsNullOrEmpty(msgname))
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(18529));
                tbox.Text = item.MsgName;
            }
            else
            {
                // Only a changed name is saved and pushed, so leaving focus with the same text
                // sends nothing.
                if (item.MsgName != msgname)
                {
                    item.MsgName = msgname;
                    item.ModifyCANMessageParam(MessageParamType.Message_Name);
                    this.ChangeChannelInfo();
                }
            }
        }

        /// <summary>
        /// ChangeChannelInfo
        /// </summary>
        private void ChangeChannelInfo()
        {
            // Uses the references stored by SetParam; before SetParam runs they are all null.
            ChangeChannel.ChangeChannelInfo(this.m_MainController, this.m_HardWareCtrl, this.m_HardChannel);
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Closes a popup when the pointer leaves its button to the left, upward, or to the
            // right above the button's bottom edge. Moving down keeps it open. For a button of 80
            // by 24, (-5, 10) closes the popup and (40, 30) does not.
            Grid g = sender as Grid;
            if (g == null)
            {
                return;
            }

            Button button = null;
            Popup popup = null;

            if (g == this.onOffGrid)
            {
                button = this.btnONOff;
                popup = this.popONOff;
            }
            else if (g == this.onChangeDecimal)
            {
                button = this.btnChangeDecimal;
                popup = this.popDecimal;
            }

            if (button == null || popup == null)
            {
                return;
            }

            var pPoint = e.GetPosition(button);
            if ((pPoint.X < 0 && pPoint.Y < button.ActualHeight)
                || pPoint.Y < 0
                || (pPoint.X > button.ActualWidth && pPoint.Y < button.ActualHeight))
            {
                popup.IsOpen = false;
            }
        }

        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            WPFMessage item = null;
            TextBlock tb = sender as TextBlock;
            if (tb != null)
            {
                item = tb.DataContext as WPFMessage;
            }

            if (item == null)
            {
                return;
            }

            // Opens a modal editor for the clicked message with the current hex or decimal choice.
            // Only an explicit false DialogResult reloads the view through InitUI(false); true or
            // null leaves it as it is.
            var editorWin = new EditCanWindow();

            CollectionView cv = this.datagrid.Items;
            cv.Refresh();
            editorWin.SetParam(item, item.m_HardwareInfo, this.m_IsHex);
            editorWin.Owner = Application.Current.MainWindow;
            editorWin.ShowDialog();
            var r = editorWin.DialogResult;

            if (r != null && !(bool)r)
            {
                this.m_CANView.InitUI(false);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name when at least one handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// After a header column is resized, the nested channel grids are resized to match.
        /// </summary>
        private void PART_RightHeaderGripper_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.ResetRowDetailWidth();
        }

        /// <summary>
        /// For each item, gets its row container; ContainerFromIndex returns null for rows that
        /// were not generated, and those are skipped. Widths of the six header columns are copied
        /// in order to columns 0 to 5 of the row's nested grid named "chnDatagrid", which must have
        /// at least six columns.
        /// </summary>
        public void ResetRowDetailWidth()
        {
            int index = 0;
            while (index < this.datagrid.Items.Count)
            {
                DataGridRow datagridrow = (DataGridRow)this.datagrid.ItemContainerGenerator.ContainerFromIndex(index);
                if (datagridrow != null)
                {
                    DataGrid datagridDetails = this.FindVisualChildByName<DataGrid>(datagridrow, "chnDatagrid");
                    if (datagridDetails != null)
                    {
                        datagridDetails.Columns[0].Width = this.tcChannel.Width;
                        datagridDetails.Columns[1].Width = this.tcDlc.Width;
                        datagridDetails.Columns[2].Width = this.tcONOff.Width;
                        datagridDetails.Columns[3].Width = this.tcColor.Width;
                        datagridDetails.Columns[4].Width = this.tcName.Width;
                        datagridDetails.Columns[5].Width = this.tcSetup.Width;
                    }
                }
                index++;
            }
        }

        private void SetupButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The view is reloaded first, and the grid is then refreshed to re-read its items.
            this.m_CANView.InitUI(false);

            System.Windows.Data.CollectionView cv = this.datagrid.Items;
            cv.Refresh();
        }
    }
}
