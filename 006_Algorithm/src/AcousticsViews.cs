using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPFControls_DH.AnalysisAcoustics;

namespace Algorithm
{
    // Controls the acoustics views place (XAML local:...) or create and no file of the first commit holds;
    // written in code from what their hosts set and call.

    /// <summary>
    /// 测点布置示意图
    /// </summary>
    public class DiagramView : UserControl
    {
        private readonly Image image = new Image() { Stretch = Stretch.Uniform };

        public DiagramView()
        {
            Content = image;
        }

        public ImageSource Source
        {
            get { return image.Source; }
            set { image.Source = value; }
        }
    }

    /// <summary>
    /// 输出项：每个输出组一个 GroupItem；关闭一组时告诉宿主是哪一组
    /// </summary>
    public class OutputItems : UserControl
    {
        private readonly StackPanel panel = new StackPanel();
        private OutputGroup[] displayGroup;

        public Action<OutputGroup> CloseControl;

        public OutputItems()
        {
            Content = new ScrollViewer() { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        public OutputGroup[] DisplayGroup
        {
            get { return displayGroup; }
            set
            {
                foreach (UIElement child in panel.Children)
                {
                    (child as GroupItem)?.RemoveItem();
                }
                panel.Children.Clear();
                displayGroup = value;
                if (displayGroup == null)
                {
                    return;
                }
                foreach (OutputGroup group in displayGroup)
                {
                    GroupItem item = new GroupItem();
                    item.CurrentGroup = group;
                    item.CloseControl = selectGroup =>
                    {
                        if (CloseControl != null)
                        {
                            CloseControl(selectGroup);
                        }
                    };
                    panel.Children.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// 声强组的编辑区：宿主(StrengthView)以 SIProxy 为数据上下文；输出按钮(同 SEGroupEditView 的)请宿主显示输出项
    /// </summary>
    public class SIGroupEditView : UserControl
    {
        public Action ClickOutputItems;

        public SIGroupEditView()
        {
            Button output = new Button() { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(4) };
            output.Click += (s, e) =>
            {
                if (ClickOutputItems != null)
                {
                    ClickOutputItems();
                }
            };
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(output, Dock.Bottom);
            dock.Children.Add(output);
            dock.Children.Add(new ContentControl());
            Content = dock;
        }
    }

    /// <summary>
    /// 语言清晰度的参数编辑区
    /// </summary>
    public class LanguageDefinitionEditView : UserControl
    {
        public void SetParam(LanguageDefinitionGroup group, ILookupSignal lookupSignal)
        {
            DataContext = group;
        }
    }

    /// <summary>
    /// 声功率界面：上为声功率组设置(PowerSettupView)，下为测量面输入(PowerInputView)，数据上下文为 PowerMgr
    /// </summary>
    public class PowerView : UserControl
    {
        public PowerView(AnalysisAcoustics analysis, IProject project)
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            PowerSettupView settup = new PowerSettupView();
            PowerInputView input = new PowerInputView();
            Grid.SetRow(input, 1);
            grid.Children.Add(settup);
            grid.Children.Add(input);
            Content = grid;
            DataContext = new PowerMgr(analysis, project);
        }
    }
}
