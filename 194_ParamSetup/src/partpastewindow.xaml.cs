/*
 * Shows a dialog with six fixed parameters in a grid, each ticked at the start, so the user can
 * choose which parameter ids to paste. The constructor registers a routed click command, builds
 * the rows and binds them to the grid. After the window closes, a caller can check IsOK and then
 * call GetParamsList to read the ticked ids. The window can be dragged by its top strip.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using ParamSetupCommon;

namespace ParamSetup
{
    /// <summary>
    /// PartPasteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PartPasteWindow : Window
    {
        /// <summary>
        /// These are the rows shown in the grid, built by InitParam. A row's IsChecked flag decides
        /// whether its ID appears in GetParamsList.
        /// </summary>
        public ObservableCollection<PasteParam> PasteParams { get; set; }

        /// <summary>
        /// This is static, so each new window replaces the command instance. The constructor binds
        /// it to this window's OnClickCommand.
        /// </summary>
        public static RoutedCommand ClickCmd { get; set; }

        private List<int> pasteParams;

        /// <summary>
        /// Only the OK button sets this. Cancel, the close button or any other close leaves it
        /// false.
        /// </summary>
        public bool IsOK = false;

        public PartPasteWindow()
        {
            pasteParams = new List<int>();
            ClickCmd = new RoutedCommand("click", this.GetType());
            CommandBindings.Add(new CommandBinding(ClickCmd, OnClickCommand));
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            InitParam();
            this.DataContext = this;
            // PasteParams must already exist at this point, so InitParam has to run before the
            // grid is bound.
            datagrid.ItemsSource = PasteParams;
        }

        public List<int> GetParamsList()
        {
            // Uses the same list the checkbox handlers change, and it is cleared here, so
            // each call returns only the currently ticked ids.
            pasteParams.Clear();
            foreach (var t in PasteParams)
            {
                if (t.IsChecked)
                {
                    pasteParams.Add(t.ID);
                }
            }

            return pasteParams;
        }

        private void OnClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            PasteParam t = null;

            // Toggles the selected row's tick. With SelectedIndex at 0 or -1, nothing changes.
            if (datagrid.SelectedIndex > 0)
            {
                t = datagrid.SelectedItem as PasteParam;
                
                t.IsChecked = !t.IsChecked;
            }
        }

        private void InitParam()
        {
            PasteParams = new ObservableCollection<PasteParam>();

            // The ID values are what callers receive. Only the last row also carries a ParamValue.
            PasteParams.Add(new PasteParam { ID = 4, IsChecked = true, ParamName = MultiLanguage.GetText(627) });
            PasteParams.Add(new PasteParam { ID = 7, IsChecked = true, ParamName = MultiLanguage.GetText(1680) });
            PasteParams.Add(new PasteParam { ID = 5, IsChecked = true, ParamName = MultiLanguage.GetText(1945) });
            PasteParams.Add(new PasteParam { ID = 12, IsChecked = true, ParamName = MultiLanguage.GetText(16064) });
            PasteParams.Add(new PasteParam { ID = 10, IsChecked = true, ParamName = MultiLanguage.GetText(7832) });
            PasteParams.Add(new PasteParam { ID = 80, IsChecked = true, ParamName = MultiLanguage.GetText(21816), ParamValue = MultiLanguage.GetText(19554) });
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            // The checkbox's TabIndex is used as the id here. GetParamsList rebuilds this list
            // from IsChecked in any case.
            pasteParams.Add((sender as CheckBox).TabIndex);
        }

        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            pasteParams.Remove((sender as CheckBox).TabIndex);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press starts a drag only inside the top 20 pixels across the full width. For
            // example, a click at y=12 moves the window, but one at y=30 does not.
            Rect rect = new Rect(0, 0, this.Width, 20);
            Point t = e.GetPosition(this);
            if (rect.Contains(t))
            {
                this.DragMove();
            }
        }
    }
}
