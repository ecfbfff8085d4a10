/*
 * Builds the WPF DataGrid columns of the acoustics input table, each bound to a property of the
 * row item. Headers are localized texts, and the same texts are the keys of a width table that
 * every factory method looks up through SetColumn. Plain text columns bind straight to a row
 * property. Signal columns show the chosen signal's Name as text and switch to a ComboBox of the
 * row's available signals while the cell is edited.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using Common;
using ObdeVio;

namespace Algorithm
{
    public class InputViewColumnFactory
    {
        /// <summary>
        /// Maps localized header text to column width in pixels. Lookups must use the exact header
        /// string, so every header used below needs an entry here.
        /// </summary>
        private static readonly Dictionary<string, double> widthDictionary = new Dictionary<string, double>();

        /// <summary>
        /// Runs once, before the first use of the type, so the keys are the texts of whatever
        /// language is active then. If two texts were the same, the later assignment would
        /// overwrite the earlier width.
        /// </summary>
        static InputViewColumnFactory()
        {
            widthDictionary[MultiLanguage.GetText(8082)] = 70;
            widthDictionary[MultiLanguage.GetText(8030)] = 150;
            widthDictionary[MultiLanguage.GetText(8031)] = 80;
            widthDictionary[MultiLanguage.GetText(8032)] = 80;
            widthDictionary[MultiLanguage.GetText(8080)] = 120;
            widthDictionary[MultiLanguage.GetText(8044)] = 140;
            widthDictionary[MultiLanguage.GetText(8046)] = 140;
            widthDictionary[MultiLanguage.GetText(8146)] = 100;
            widthDictionary[MultiLanguage.GetText(8157)] = 120;
            widthDictionary[MultiLanguage.GetText(8196)] = 100;
            
        }

        /// <summary>
        /// The header is read as a string; a header whose text is not a key throws
        /// KeyNotFoundException. The double width converts to a pixel DataGridLength.
        /// </summary>
        public static DataGridLength GetWidth(DataGridColumn dataGridColumn)
        {
            string header = dataGridColumn.Header as string;

            return widthDictionary[header];
        }

        /// <summary>
        /// Finds the noise column by comparing its header with the current text for the noise
        /// header, not by column type.
        /// </summary>
        public static bool GetIsColumnNoise(DataGridColumn dataGridColumn)
        {
            string header = dataGridColumn.Header as string;

            return header == MultiLanguage.GetText(8196);
        }

        /// <summary>
        /// Editable text column bound to the row's Surface property.
        /// </summary>
        public static DataGridColumn CreateSurface()
        {
            DataGridTextColumn column = new DataGridTextColumn();
            SetColumn(column, MultiLanguage.GetText(8082), "Surface");
            return column;
        }

        /// <summary>
        /// Display template: a TextBlock showing Signal.Name. Editing template: a ComboBox listing
        /// TunnelAvaliableSignals and bound to Signal. The FrameworkElementFactory builds a new
        /// ComboBox for each cell that enters edit mode.
        /// </summary>
        public static DataGridColumn CreateTunnelNo()
        {
            DataGridTemplateColumn column = new DataGridTemplateColumn();

            
            Binding itemTextToShowBinding = new Binding();
            itemTextToShowBinding.Path = new PropertyPath("Signal.Name");

            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 3, 3, 3));
            textBlock.SetBinding(TextBlock.TextProperty, itemTextToShowBinding);

            FrameworkElementFactory comboBox = new FrameworkElementFactory(typeof(ComboBox));
            comboBox.SetValue(FrameworkElement.MarginProperty, new Thickness(1, 1, 1, 1));
            comboBox.SetValue(ComboBox.DisplayMemberPathProperty, "Name");
            // Opens the list as soon as the editor appears, so a single click into the cell shows
            // the choices.
            comboBox.SetValue(ComboBox.IsDropDownOpenProperty, true);
            // Because the selection binding is Explicit, a pick only reaches the row when the
            // ComboBox unloads, which happens when the cell leaves edit mode.
            comboBox.AddHandler(ComboBox.UnloadedEvent, (RoutedEventHandler)((sender, e) =>
                {
                    var exp = BindingOperations.GetBindingExpression(sender as ComboBox, ComboBox.SelectedValueProperty);
                    exp.UpdateSource();
                }));
            Binding bindingSelectedValue = new Binding();
            bindingSelectedValue.Path = new PropertyPath("Signal");
            // Explicit keeps selection changes in the ComboBox until the Unloaded handler calls
            // UpdateSource.
            bindingSelectedValue.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            bindingSelectedValue.Mode = BindingMode.TwoWay;
            comboBox.SetBinding(ComboBox.SelectedValueProperty, bindingSelectedValue);

            // The path is relative to the row item, so each row can offer its own list of signals.
            Binding bindingItemsSource = new Binding("TunnelAvaliableSignals");
            comboBox.SetBinding(ComboBox.ItemsSourceProperty, bindingItemsSource);

            //现实的模板
            column.CellTemplate = new DataTemplate();
            column.CellTemplate.VisualTree = textBlock;

            //编辑时的模板
            column.CellEditingTemplate = new DataTemplate();
            column.CellEditingTemplate.VisualTree = comboBox;

            // Template columns have no Binding property, so the overload that only sets header and
            // width is used.
            SetColumn(column, MultiLanguage.GetText(8030));

            return column;
        }

        /// <summary>
        /// Bound to Face and read-only, so this column only shows the value.
        /// </summary>
        public static DataGridColumn CreateTestNo()
        {
            DataGridTextColumn column = new DataGridTextColumn();
            SetColumn(column, MultiLanguage.GetText(8031), "Face");
            column.IsReadOnly = true;
            return column;
        }

        public static DataGridColumn CreateTestInfo()
        {
            DataGridTextColumn column = new DataGridTextColumn();
            SetColumn(column, MultiLanguage.GetText(8032), "TestInfo");
            return column;
        }

        public static DataGridColumn CreateTestArea()
        {
            DataGridTextColumn column = new DataGridTextColumn();
            SetColumn(column, MultiLanguage.GetText(8080), "TestArea");
            return column;
        }
        
        /// <summary>
        /// Same layout as the tunnel column, but it shows and edits SensorASignal from
        /// SensorAAvaliableSignals and writes back on unload.
        /// </summary>
        public static DataGridColumn CreateSensorA()
        {
            DataGridTemplateColumn column = new DataGridTemplateColumn();

            
            Binding itemTextToShowBinding = new Binding();
            itemTextToShowBinding.Path = new PropertyPath("SensorASignal.Name");

            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 3, 3, 3));
            textBlock.SetBinding(TextBlock.TextProperty, itemTextToShowBinding);

            FrameworkElementFactory comboBox = new FrameworkElementFactory(typeof(ComboBox));
            comboBox.SetValue(FrameworkElement.MarginProperty, new Thickness(1, 1, 1, 1));
            comboBox.SetValue(ComboBox.DisplayMemberPathProperty, "Name");
            comboBox.SetValue(ComboBox.IsDropDownOpenProperty, true);
            comboBox.AddHandler(ComboBox.UnloadedEvent, (RoutedEventHandler)((sender, e) =>
            {
                var exp = BindingOperations.GetBindingExpression(sender as ComboBox, ComboBox.SelectedValueProperty);
                exp.UpdateSource();
            }));

            Binding bindingSelectedValue = new Binding();
            bindingSelectedValue.Path = new PropertyPath("SensorASignal");
            bindingSelectedValue.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            bindingSelectedValue.Mode = BindingMode.TwoWay;
            comboBox.SetBinding(ComboBox.SelectedValueProperty, bindingSelectedValue);

			Binding bindingItemsSource = new Binding("SensorAAvaliableSignals");
            comboBox.SetBinding(ComboBox.ItemsSourceProperty, bindingItemsSource);

            //现实的模板
            column.CellTemplate = new DataTemplate();
            column.CellTemplate.VisualTree = textBlock;

            //编辑时的模板
            column.CellEditingTemplate = new DataTemplate();
            column.CellEditingTemplate.VisualTree = comboBox;

            SetColumn(column, MultiLanguage.GetText(8044));

            return column;
        }
        
        /// <summary>
        /// Same layout as the tunnel column, but it shows and edits SensorBSignal from
        /// SensorBAvaliableSignals and writes back on unload.
        /// </summary>
        public static DataGridColumn CreateSensorB()
        {
            DataGridTemplateColumn column = new DataGridTemplateColumn();

            
            Binding itemTextToShowBinding = new Binding();
            itemTextToShowBinding.Path = new PropertyPath("SensorBSignal.Name");

            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 3, 3, 3));
            textBlock.SetBinding(TextBlock.TextProperty, itemTextToShowBinding);

            FrameworkElementFactory comboBox = new FrameworkElementFactory(typeof(ComboBox));
            comboBox.SetValue(FrameworkElement.MarginProperty, new Thickness(1, 1, 1, 1));
            comboBox.SetValue(ComboBox.DisplayMemberPathProperty, "Name");
            comboBox.SetValue(ComboBox.IsDropDownOpenProperty, true);
            comboBox.AddHandler(ComboBox.UnloadedEvent, (RoutedEventHandler)((sender, e) =>
            {
                var exp = BindingOperations.GetBindingExpression(sender as ComboBox, ComboBox.SelectedValueProperty);
                exp.UpdateSource();
            }));

            Binding bindingSelectedValue = new Binding();
            bindingSelectedValue.Path = new PropertyPath("SensorBSignal");
            bindingSelectedValue.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            bindingSelectedValue.Mode = BindingMode.TwoWay;
            comboBox.SetBinding(ComboBox.SelectedValueProperty, bindingSelectedValue);

			Binding bindingItemsSource = new Binding("SensorBAvaliableSignals");
            comboBox.SetBinding(ComboBox.ItemsSourceProperty, bindingItemsSource);

            //现实的模板
            column.CellTemplate = new DataTemplate();
            column.CellTemplate.VisualTree = textBlock;

            //编辑时的模板
            column.CellEditingTemplate = new DataTemplate();
            column.CellEditingTemplate.VisualTree = comboBox;

            SetColumn(column, MultiLanguage.GetText(8046));

            return column;
        }

        public static DataGridColumn CreatePath()
        {
			DataGridTextColumn column = new DataGridTextColumn();
            SetColumn(column, MultiLanguage.GetText(8146), "Path");
            return column;
        }

        public static DataGridColumn CreatePathInfo()
        {
            DataGridTextColumn column = new DataGridTextColumn();
            SetColumn(column, MultiLanguage.GetText(8157), "PathInfo");
            return column;
        }
        /// <summary>
        /// 背景噪声值
        /// </summary>
        /// <returns></returns>
        public static DataGridColumn CreateNoise()
        {
            // Unlike the other signal columns, this one has no Unloaded handler: each selection
            // writes through at once.
            DataGridTemplateColumn column = new DataGridTemplateColumn();


            Binding itemTextToShowBinding = new Binding();
            itemTextToShowBinding.Path = new PropertyPath("BackgroundNoiseSignal.Name");

            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            textBlock.SetValue(FrameworkElement.MarginProperty, new Thickness(3, 3, 3, 3));
            textBlock.SetBinding(TextBlock.TextProperty, itemTextToShowBinding);

            FrameworkElementFactory comboBox = new FrameworkElementFactory(typeof(ComboBox));
            comboBox.SetValue(FrameworkElement.MarginProperty, new Thickness(1, 1, 1, 1));
            comboBox.SetValue(ComboBox.DisplayMemberPathProperty, "Name");
            comboBox.SetValue(ComboBox.IsDropDownOpenProperty, true);

            Binding bindingSelectedValue = new Binding();
            bindingSelectedValue.Path = new PropertyPath("BackgroundNoiseSignal");
            // With the PropertyChanged trigger, every change of selection updates
            // BackgroundNoiseSignal right away, even before the cell leaves edit mode.
            bindingSelectedValue.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bindingSelectedValue.Mode = BindingMode.TwoWay;
            comboBox.SetBinding(ComboBox.SelectedValueProperty, bindingSelectedValue);

            Binding bindingItemsSource = new Binding("NoiseAvaliableSignals");
            comboBox.SetBinding(ComboBox.ItemsSourceProperty, bindingItemsSource);

            //现实的模板
            column.CellTemplate = new DataTemplate();
            column.CellTemplate.VisualTree = textBlock;

            //编辑时的模板
            column.CellEditingTemplate = new DataTemplate();
            column.CellEditingTemplate.VisualTree = comboBox;

            SetColumn(column, MultiLanguage.GetText(8196));

            return column;
        }
        /// <summary>
        /// For text columns: sets the header, looks up its width by that header text, and binds the
        /// cell to the given row property; a header missing from the table throws here.
        /// </summary>
        private static void SetColumn(DataGridBoundColumn column, string header, string bindingProperty)
        {
            column.Header = header;
            column.Width = widthDictionary[header];

            column.Binding = CreateBinding(bindingProperty);
        }

        private static void SetColumn(DataGridColumn column, string header)
        {
            column.Header = header;
            column.Width = widthDictionary[header];
        }

        /// <summary>
        /// The path resolves against each row's data item and uses the column's default binding
        /// mode.
        /// </summary>
        private static Binding CreateBinding(string propertyName)
        {
            Binding binding = new Binding(propertyName);
            return binding;
        }
        
    }
}
