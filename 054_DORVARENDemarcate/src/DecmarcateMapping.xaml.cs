/*
 * Window where the user picks which calibration items apply to the default instrument for batch
 * calibration. Init loads every known item, ticks those the instrument already supports and shows
 * the instrument name. Submit collects the ticked names, saves them as that instrument's item map
 * and closes with DialogResult true; Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;

namespace DORVAREN.Demarcate
{
    /// <summary>
    ///  批量标定设置窗口
    /// </summary>
    public partial class DecmarcateMapping : Window
    {
        /// <summary>
        /// Instrument id filled in by Init and reused by btnSubmit_Click when saving the map.
        /// </summary>
        private int m_instrumentId;

        public DecmarcateMapping()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            int instrumentPort;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out m_instrumentId, out instrumentPort);
            List<DemarcateItem> lstDecmarcateItems = DemarcateItemFactory.ReadAll();
            var supportedItems = DemarcateItemFactory.ReadSupportedItems(this.m_instrumentId);
            for (int i = 0; i < lstDecmarcateItems.Count; i++)
            {
                // Items are matched by Name; an item whose name is not in the supported list stays
                // unticked.
                lstDecmarcateItems[i].IsSelected = supportedItems.FindIndex(x => x.Name.Equals(lstDecmarcateItems[i].Name)) > -1;
            }
            this.txtInstrument.Text = MultiLanguage.GetText(35350) + Channel.IniCfgQuery.GetInstrumentName(m_instrumentId, instrumentPort);
            this.lsbItems.ItemsSource = lstDecmarcateItems;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            List<string> selectedItems = new List<string>();
            for (int i = 0; i < this.lsbItems.Items.Count; i++)
            {
                DemarcateItem item = this.lsbItems.Items[i] as DemarcateItem;
                if (item != null && item.IsSelected)
                {
                    selectedItems.Add(item.Name);
                }
            }
            // An empty selection is refused with a message, and the window stays open.
            if (selectedItems.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35351), MultiLanguage.GetText(35348), MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            DemarcateItemFactory.SaveDecmarcateItemMap(m_instrumentId, selectedItems.ToArray());
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window without setting DialogResult.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
