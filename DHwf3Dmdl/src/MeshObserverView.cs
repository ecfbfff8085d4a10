// 程序自身缺失的程序集 DHwf3Dmdl(命名空间 DHModel3D)：无部件持有其类型，按调用方(005、114、116、122、171)所用成员写出

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using HelixToolkit.Wpf;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Controls;

namespace DHModel3D
{
    /// <summary>
    /// 三维模型观察视图：透视、前、顶、右四个视口(可单显或四分)，右侧为颜色轴(颜色方案、上下限、步长)，
    /// 下方为备注。视口交给 ViewBinder，由 ViewEventsBinder 绑定网格控制器；
    /// 视图切换请求经 ViewBinder 发给控制器，控制器改变视图后再回调本视图调整布局。
    /// 颜色轴上下限在本视图中修改后发出 MaxMinChanged，并经 ViewBinder 通知控制器
    /// </summary>
    public class MeshObserverView : UserControl
    {
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(MeshObserverView),
            new PropertyMetadata(1d, (d, e) => ((MeshObserverView)d).tbMax.Text = ((double)e.NewValue).ToString("G6", CultureInfo.CurrentCulture)));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(MeshObserverView),
            new PropertyMetadata(0d, (d, e) => ((MeshObserverView)d).tbMin.Text = ((double)e.NewValue).ToString("G6", CultureInfo.CurrentCulture)));
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(MeshObserverView),
            new PropertyMetadata(0d, (d, e) => ((MeshObserverView)d).UpdateTicks()));
        public static readonly DependencyProperty ColorSchemeProperty = DependencyProperty.Register("ColorScheme", typeof(Brush), typeof(MeshObserverView),
            new PropertyMetadata(null, (d, e) => ((MeshObserverView)d).colorBar.Fill = (Brush)e.NewValue));
        public static readonly DependencyProperty IsDisplayProperty = DependencyProperty.Register("IsDisplay", typeof(bool), typeof(MeshObserverView),
            new PropertyMetadata(true, (d, e) => ((MeshObserverView)d).colorAxis.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));
        public static readonly DependencyProperty IsHelmDisplayProperty = DependencyProperty.Register("IsHelmDisplay", typeof(bool), typeof(MeshObserverView),
            new PropertyMetadata(true, (d, e) => ((MeshObserverView)d).helm.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Step { get { return (double)GetValue(StepProperty); } set { SetValue(StepProperty, value); } }
        public Brush ColorScheme { get { return (Brush)GetValue(ColorSchemeProperty); } set { SetValue(ColorSchemeProperty, value); } }
        public bool IsDisplay { get { return (bool)GetValue(IsDisplayProperty); } set { SetValue(IsDisplayProperty, value); } }
        public bool IsHelmDisplay { get { return (bool)GetValue(IsHelmDisplayProperty); } set { SetValue(IsHelmDisplayProperty, value); } }

        /// <summary>
        /// 颜色轴上下限被用户修改(上限，下限)
        /// </summary>
        public event Action<double, double> MaxMinChanged;

        private readonly ObserverViewBinder viewBinder = new ObserverViewBinder();
        private readonly Dictionary<ViewType, FrameworkElement> cells = new Dictionary<ViewType, FrameworkElement>();
        private readonly List<TextBlock> labels = new List<TextBlock>();
        private readonly Grid viewGrid = new Grid();
        private readonly Grid colorAxis = new Grid();
        private readonly System.Windows.Shapes.Rectangle colorBar = new System.Windows.Shapes.Rectangle { Width = 16, Margin = new Thickness(2) };
        private readonly TextBox tbMax = new TextBox();
        private readonly TextBox tbMin = new TextBox();
        private readonly TextBlock tbTicks = new TextBlock { FontSize = 10, Margin = new Thickness(2, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock helm = new TextBlock { Text = "Z↑ X→ Y↗", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
        private readonly TextBlock remark = new TextBlock { Margin = new Thickness(4, 2, 4, 2), TextWrapping = TextWrapping.Wrap };

        public MeshObserverView()
        {
            viewGrid.RowDefinitions.Add(new RowDefinition());
            viewGrid.RowDefinitions.Add(new RowDefinition());
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition());
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition());
            // 四分时的位置：透视在左上，前视右上，顶视左下，右视右下
            AddViewport(ViewType.Perspective, 0, 0);
            AddViewport(ViewType.Front, 0, 1);
            AddViewport(ViewType.Top, 1, 0);
            AddViewport(ViewType.Right, 1, 1);

            viewBinder.ViewFour = () => ShowView(ViewType.Four);
            viewBinder.ViewPerspective = () => ShowView(ViewType.Perspective);
            viewBinder.ViewFront = () => ShowView(ViewType.Front);
            viewBinder.ViewTop = () => ShowView(ViewType.Top);
            viewBinder.ViewRight = () => ShowView(ViewType.Right);

            colorAxis.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            colorAxis.RowDefinitions.Add(new RowDefinition());
            colorAxis.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            colorAxis.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            colorAxis.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            AddToGrid(colorAxis, tbMax, 0, 0, 2);
            AddToGrid(colorAxis, colorBar, 1, 0, 1);
            AddToGrid(colorAxis, tbTicks, 1, 1, 1);
            AddToGrid(colorAxis, tbMin, 2, 0, 2);
            tbMax.Text = Maximum.ToString("G6", CultureInfo.CurrentCulture);
            tbMin.Text = Minimum.ToString("G6", CultureInfo.CurrentCulture);
            foreach (TextBox tb in new[] { tbMax, tbMin })
            {
                tb.Width = 60;
                tb.LostFocus += (s, e) => CommitMaxMin();
                tb.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitMaxMin(); };
            }

            Grid root = new Grid();
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition());
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            AddToGrid(root, viewGrid, 0, 0, 1);
            AddToGrid(root, helm, 0, 0, 1);
            AddToGrid(root, colorAxis, 0, 1, 1);
            AddToGrid(root, remark, 1, 0, 2);
            Content = root;
        }

        /// <summary>
        /// 视口集合与视图切换回调，交给 ViewEventsBinder.SetBinder
        /// </summary>
        public ObserverViewBinder ViewBinder
        {
            get { return viewBinder; }
        }

        /// <summary>
        /// 视图下方显示的备注(如所显示的模态阶次、频率)
        /// </summary>
        public string Remark
        {
            get { return remark.Text; }
            set { remark.Text = value; }
        }

        public void InFourView() { viewBinder.InViewToFour(); }
        public void InTopView() { viewBinder.InViewToTop(); }
        public void InFrontView() { viewBinder.InViewToFront(); }
        public void InRightView() { viewBinder.InViewToRight(); }
        public void InPerspectiveView() { viewBinder.InViewToPerspective(); }

        /// <summary>
        /// 隐藏各视口的视图名称
        /// </summary>
        public void Hide3DLabel()
        {
            foreach (TextBlock label in labels)
            {
                label.Visibility = Visibility.Collapsed;
            }
        }

        private void AddViewport(ViewType type, int row, int column)
        {
            TextBlock label;
            cells[type] = AddViewport(viewGrid, viewBinder, type, row, column, out label);
            labels.Add(label);
        }

        /// <summary>
        /// 一个视口加边框放入 grid 的(row, column)格并交给 binder；label 为其上的视图名称。编辑视图(MeshEditorView)也用它
        /// </summary>
        internal static Border AddViewport(Grid grid, ObserverViewBinder binder, ViewType type, int row, int column, out TextBlock label)
        {
            HelixViewport3D helix = new HelixViewport3D();
            label = new TextBlock { Text = type.ToString(), Margin = new Thickness(4), IsHitTestVisible = false };
            // 视口与其上的覆盖层(Grid)放在 ObserverViewport3D 中，事件管理器从它取鼠标事件
            Grid cell = new Grid();
            cell.Children.Add(helix);
            cell.Children.Add(label);
            ObserverViewport3D observer = new ObserverViewport3D { Content = cell };
            binder.AddViewport(new MeshViewport3D { ViewType = type, HelixViewport = helix, Viewport = helix.Viewport, ObserverViewport = observer });
            Border border = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5), Child = observer };
            AddToGrid(grid, border, row, column, 1);
            return border;
        }

        /// <summary>
        /// 四分时四个视口各占一格；单显时只显示该视口并铺满
        /// </summary>
        private void ShowView(ViewType type)
        {
            foreach (KeyValuePair<ViewType, FrameworkElement> cell in cells)
            {
                bool visible = type == ViewType.Four || cell.Key == type;
                cell.Value.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                Grid.SetRowSpan(cell.Value, type == ViewType.Four ? 1 : 2);
                Grid.SetColumnSpan(cell.Value, type == ViewType.Four ? 1 : 2);
                if (visible && type != ViewType.Four)
                {
                    Grid.SetRow(cell.Value, 0);
                    Grid.SetColumn(cell.Value, 0);
                }
            }
            if (type == ViewType.Four)
            {
                Grid.SetRow(cells[ViewType.Perspective], 0); Grid.SetColumn(cells[ViewType.Perspective], 0);
                Grid.SetRow(cells[ViewType.Front], 0); Grid.SetColumn(cells[ViewType.Front], 1);
                Grid.SetRow(cells[ViewType.Top], 1); Grid.SetColumn(cells[ViewType.Top], 0);
                Grid.SetRow(cells[ViewType.Right], 1); Grid.SetColumn(cells[ViewType.Right], 1);
            }
        }

        /// <summary>
        /// 输入的上下限无法解析或上限不大于下限时恢复原值
        /// </summary>
        private void CommitMaxMin()
        {
            double max, min;
            if (!double.TryParse(tbMax.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out max)
                || !double.TryParse(tbMin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out min) || max <= min)
            {
                tbMax.Text = Maximum.ToString("G6", CultureInfo.CurrentCulture);
                tbMin.Text = Minimum.ToString("G6", CultureInfo.CurrentCulture);
                return;
            }
            if (max == Maximum && min == Minimum)
                return;
            Maximum = max;
            Minimum = min;
            UpdateTicks();
            viewBinder.UpdateMaxMin(max, min);
            if (MaxMinChanged != null)
                MaxMinChanged(max, min);
        }

        /// <summary>
        /// 颜色轴刻度：从上限到下限每隔 Step 一个值；Step 不大于0时不标刻度
        /// </summary>
        private void UpdateTicks()
        {
            double step = Step;
            if (step <= 0 || Maximum <= Minimum)
            {
                tbTicks.Text = "";
                return;
            }
            List<string> ticks = new List<string>();
            for (double v = Maximum - step; v > Minimum && ticks.Count < 20; v -= step)
            {
                ticks.Add(v.ToString("G4", CultureInfo.CurrentCulture));
            }
            tbTicks.Text = string.Join(Environment.NewLine, ticks);
        }

        private static void AddToGrid(Grid grid, UIElement element, int row, int column, int columnSpan)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            Grid.SetColumnSpan(element, columnSpan);
            grid.Children.Add(element);
        }
    }
}
