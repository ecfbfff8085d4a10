/*
 * A dialog for choosing which parameter groups to paste and which channels to paste them to. The
 * constructor builds a fixed checklist of parameter groups and binds it to the data grid.
 * SetChannels fills the left channel list, and channel IDs move between the left and right lists
 * by button or double-click. After the window closes, the caller reads IsOK to see whether OK was
 * pressed and calls GetParamsList to get the IDs of the checked groups.
 */
using ObdeVio;
using FenbeVel;
using ParamSetupCommon.Rennelia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ParamSetup
{
    /// <summary>
    /// PasteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PasteWindow : Window
    {
        private List<int> pasteParams;
        /// <summary>
        /// Set to true only by the OK button, so closing through Cancel or any other way leaves it
        /// false.
        /// </summary>
        public bool IsOK = false;
        private ObservableCollection<PasteParam> _PasteParams;
        public ObservableCollection<PasteParam> PasteParams
        {
            get { return _PasteParams; }
            set { _PasteParams = value; }
        }

        private static RoutedCommand _ClickCmd;
        public static RoutedCommand ClickCmd
        {
            get { return _ClickCmd; }
            set { _ClickCmd = value; }
        }

        private ObservableCollection<WPFRennelia> _Channels;
        private ObservableCollection<WPFRennelia> Channels
        {
            get { return _Channels; }
            set { _Channels = value; }
        }

        public PasteWindow()
        {
            pasteParams = new List<int>();
            // Each new window replaces the shared static command with a new instance, and binds
            // that instance to this window's OnClickCommand.
            PasteWindow.ClickCmd = new System.Windows.Input.RoutedCommand("click", this.GetType());
            this.CommandBindings.Add(new CommandBinding(PasteWindow.ClickCmd, new ExecutedRoutedEventHandler(OnClickCommand)));
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            InitCheckBox();
            // This must come after InitCheckBox, because InitCheckBox creates the collection; in
            // the other order the grid would be bound to null.
            this.datagrid.ItemsSource = PasteParams;
        }

        private void OnClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The first row (index 0) is never toggled by this command. With no row selected the
            // index is -1, SelectedItem is null, and nothing changes.
            if (datagrid.SelectedIndex != 0)
            {
                PasteParam item = datagrid.SelectedItem as PasteParam;
                if (item != null)
                {
                    item.IsChecked = !item.IsChecked;
                }
            }
        }

        private void InitCheckBox()
        {
            // Each group starts checked, so calling GetParamsList without changes returns all six
            // IDs, in this order: 4, 7, 5, 12, 10, 80.
            PasteParams = new ObservableCollection<PasteParam>();
            PasteParams.Add(new PasteParam { ID = 4, IsChecked = true, ParamName = MultiLanguage.GetText(627) });//计算系数
            PasteParams.Add(new PasteParam { ID = 7, IsChecked = true, ParamName = MultiLanguage.GetText(442) });//通道组
            PasteParams.Add(new PasteParam { ID = 5, IsChecked = true, ParamName = MultiLanguage.GetText(628) });//修正系数
            PasteParams.Add(new PasteParam { ID = 12, IsChecked = true, ParamName = MultiLanguage.GetText(16064) });
            PasteParams.Add(new PasteParam { ID = 10, IsChecked = true, ParamName = MultiLanguage.GetText(7832) });
            PasteParams.Add(new PasteParam { ID = 80, IsChecked = true, ParamName = MultiLanguage.GetText(449), ParamValue = MultiLanguage.GetText(32764) });//标称
        }

        /// <summary>
        /// Reports the command as always available wherever this handler is attached.
        /// </summary>
        private void CheckCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        /// <summary>
        /// The left list holds only channel IDs, not WPFRennelia objects; the right list starts empty.
        /// </summary>
        public void SetChannels(ObservableCollection<WPFRennelia> Channels)
        {
            this.Channels = Channels;
            listLeft.Items.Clear();
            foreach (WPFRennelia item in Channels)
            {
                listLeft.Items.Add(item.ID);
            }
        }

        /// <summary>
        /// Refills the same list on every call, so it holds only the currently checked IDs.
        /// </summary>
        public List<int> GetParamsList()
        {
            // Callers that kept an earlier returned list see its contents replaced, because the
            // same instance is returned each time.
            this.pasteParams.Clear();
            foreach (PasteParam item in PasteParams)
            {
                if (item.IsChecked)
                {
                    this.pasteParams.Add(item.ID);
                }
            }
            return pasteParams;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.IsOK = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnToRight_Click(object sender, RoutedEventArgs e)
        {
            ToRight();
        }

        private void ToRight()
        {
            if (listLeft.SelectedItem != null)
            {
                // The selected item is saved before removal, since removing it from the left list
                // also clears that list's selection.
                object item = listLeft.SelectedItem;
                listRight.Items.Add(item);
                listLeft.Items.Remove(item);
                listRight.Items.Sort();
            }
        }

        private void ToLeft()
        {
            if (listRight.SelectedItem != null)
            {
                // The item is added to the left list before it is removed from the right, so
                // SelectedItem still refers to it when Remove runs.
                listLeft.Items.Add(listRight.SelectedItem);
                listRight.Items.Remove(listRight.SelectedItem);
                listLeft.Items.Sort();
            }
        }

        private void btnToLeft_Click(object sender, RoutedEventArgs e)
        {
            ToLeft();
        }

        private void listLeft_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The button is only ever enabled here and is never disabled again in this code.
            btnToRight.IsEnabled = true;
        }

        private void listRight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnToLeft.IsEnabled = true;
        }

        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging works only inside a strip 20 units high across the full width at the top of
            // the window. For example, a press at y = 30 does not move the window.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Double-clicking does the same thing as the arrow buttons, moving the selected ID to the
        /// other list.
        /// </summary>
        private void listLeft_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToRight();
        }

        private void listRight_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToLeft();
        }
    }
}
