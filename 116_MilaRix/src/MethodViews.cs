// 缺失的工具栏视图与转换器，按调用方(ModalDataModule)写出；DataContext 为 ModalDataViewModel
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MilaRix
{
    /// <summary>
    /// 测量方式(有力锤、无力锤)选择：ForceTypes 中每项一个单选钮，勾选即选定
    /// </summary>
    public class MeasureMethodView : UserControl
    {
        public MeasureMethodView()
        {
            Content = RadioList.Create("ForceTypes", "MeasureMethod");
        }
    }

    /// <summary>
    /// 试验方法(MISO、SIMO、MIMO)选择：ModalMethods 中每项一个单选钮，勾选即选定
    /// </summary>
    public class ExperimentMethodView : UserControl
    {
        public ExperimentMethodView()
        {
            Content = RadioList.Create("ModalMethods", "ExperimentMethod");
        }
    }

    internal static class RadioList
    {
        /// <summary>
        /// 横排的单选钮列表：各项的 Name 为文字，IsSelected 与勾选双向绑定
        /// </summary>
        public static ItemsControl Create(string itemsPath, string groupName)
        {
            FrameworkElementFactory radio = new FrameworkElementFactory(typeof(RadioButton));
            radio.SetValue(RadioButton.GroupNameProperty, groupName);
            radio.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 2, 4, 2));
            radio.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            radio.SetBinding(ToggleButtonIsChecked, new Binding("IsSelected") { Mode = BindingMode.TwoWay });

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            ItemsControl list = new ItemsControl
            {
                ItemTemplate = new DataTemplate { VisualTree = radio },
                ItemsPanel = new ItemsPanelTemplate(panel),
            };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            return list;
        }

        private static readonly DependencyProperty ToggleButtonIsChecked = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;
    }

    /// <summary>
    /// 试验方法只在有力锤时可选：绑定的 ForceTypeModel 为有力锤时为 true，null 或其他为 false。单向
    /// </summary>
    public class ForceTypeBooleanConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ForceTypeModel forceTypeModel = value as ForceTypeModel;
            return forceTypeModel != null && forceTypeModel.ForceType == PelviFen.ForceType.MEASUER_FORCE;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
