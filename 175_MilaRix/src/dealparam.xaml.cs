/*
 * Builds an editing panel for the algorithm parameters of a ShockManager. SetParam fetches the
 * parameter list and lays each entry out in a grid as a name label, an editor and an optional
 * m_Fix label; the editor's Tag holds its parameter object. The button handlers use those Tags to
 * write edited values back or to restore defaults. SetParam detaches the handlers before
 * rebuilding and reattaches them afterwards, so calling it again does not stack duplicate click
 * handlers. Dispose detaches them for good.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace MilaRix
{
    /// <summary>
    /// DealParam.xaml 的交互逻辑
    /// </summary>
    public partial class DealParam : UserControl, IShockView
    {
        // 参数面板列数
        private const int ColumnCount = 2;

        /// <summary>
        /// Set by SetParam; the save button relies on it, which is why handlers are only attached
        /// after it is assigned.
        /// </summary>
        private ShockManager m_ShockManager = null;
        // 参数
        private List<AlgorithmParam> m_lstAlgorithmParam = null;
        // TextBox集合
        private List<TextBox> m_lstTextBox = null;
        // ComboBox集合
        private List<ComboBox> m_lstComboBox = null;

        /// <summary>
        /// The control lists are created once here and cleared on every rebuild, so they only ever
        /// refer to the editors currently in the grid.
        /// </summary>
        public DealParam()
        {
            InitializeComponent();
            m_lstTextBox = new List<TextBox>();
            m_lstComboBox = new List<ComboBox>();
        }

        /// <summary>
        /// 设置参数集合
        /// </summary>
        public void SetParam(ShockManager shockManager)
        {
            // 先切断事件联系
            RemoveEvent();

            m_ShockManager = shockManager;
            m_lstAlgorithmParam = shockManager.GetAlgorithmParam();
            InitAlgorithmParamPanel();

            // 事件联系
            AddEvent();
        }

        /// <summary>
        /// 初始化算法参数面板
        /// </summary>
        private void InitAlgorithmParamPanel()
        {
            // Everything from a previous SetParam is discarded first, including stale Tags, so the
            // save loop never touches editors that are no longer shown.
            m_AlgorithmParamPanel.Children.Clear();
            m_AlgorithmParamPanel.RowDefinitions.Clear();
            m_lstTextBox.Clear();
            m_lstComboBox.Clear();

            // With no parameters, the panel is left blank and no rows are added.
            if (m_lstAlgorithmParam.Count == 0)
            {
                return;
            }

            // Rows are the ceiling of count divided by ColumnCount. For example, 5 parameters give
            // 5 / 2 = 2 with a remainder, so 3 rows.
            int totalCount = m_lstAlgorithmParam.Count;
            // 这里直接这样进行行列赋值布局
            int rowCount = totalCount / ColumnCount;
            if (totalCount % ColumnCount != 0)
            {
                rowCount++;
            }
            
            // 添加行
            for (int i = 0; i < rowCount; i++)
            {
                // Every row is a fixed 30 pixels high, regardless of content.
                m_AlgorithmParamPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Pixel) });
            }

            // 根据数据个数添加参数
            for (int i = 0; i < totalCount; i++)
            {
                var algorithmParam = m_lstAlgorithmParam[i];
                int row = 0;
                int nameColumn = 0;
                // The first rowCount parameters fill the left half, top to bottom; the rest fill
                // the right half. With 5 parameters and 3 rows, items 0-2 go to rows 0-2 at column
                // 0, and items 3 and 4 go to rows 0 and 1 at column 4.
                if (i <= rowCount - 1)
                {
                    row = i;
                    nameColumn = 0;
                }
                else
                {
                    row = i - rowCount;
                    // The right half uses columns 4-6 (name, value, fix), so column 3 is left
                    // empty by this code as a gap between the halves.
                    nameColumn = 4;

                }
                int valueColumn = nameColumn + 1;
                int fixColumn = valueColumn + 1;

                // 添加Name
                string name = algorithmParam.m_Name;
                var txbName = new TextBlock();
                txbName.Text = name;
                txbName.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                txbName.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                txbName.SetValue(Grid.RowProperty, row);
                txbName.SetValue(Grid.ColumnProperty, nameColumn);
                m_AlgorithmParamPanel.Children.Add(txbName);

                // 添加Value，根据类型来确定添加什么样的Value形式
                string value = algorithmParam.m_Value;
                ValueType type = algorithmParam.m_ValueType;
                FrameworkElement frameWorkElementValue = null;
                // FuDian, ZhengShu and ZiFu get a free-text TextBox holding the raw value string.
                // XuanXiang gets a ComboBox, and any other type gets no editor at all.
                switch (type)
                {
                    case ValueType.FuDian:
                    case ValueType.ZhengShu:
                    case ValueType.ZiFu:
                        var txbValue = new TextBox();
                        txbValue.Text = value;
                        m_lstTextBox.Add(txbValue);
                        frameWorkElementValue = txbValue;
                        break;
                    case ValueType.XuanXiang:
                        // This relies on XuanXiang parameters being DropDownAlgorithmParam
                        // instances, since the items and the current index come from that
                        // subclass.
                        var dropDownAlgorithmParam = algorithmParam as DropDownAlgorithmParam;
                        var combBoxValue = new ComboBox();
                        combBoxValue.ItemsSource = dropDownAlgorithmParam.GetDropDownItems();
                        combBoxValue.SelectedIndex = dropDownAlgorithmParam.GetCurrentSelectIndex();
                        m_lstComboBox.Add(combBoxValue);
                        frameWorkElementValue = combBoxValue;
                        break;
                }
                if (frameWorkElementValue != null)
                {
                    // The Tag is the only link from an editor back to its parameter; the save and
                    // default handlers depend on it.
                    frameWorkElementValue.Tag = algorithmParam;
                    frameWorkElementValue.SetValue(Grid.RowProperty, row);
                    frameWorkElementValue.SetValue(Grid.ColumnProperty, valueColumn);
                    m_AlgorithmParamPanel.Children.Add(frameWorkElementValue);
                }

                // 添加Fix
                string fix = algorithmParam.m_Fix;
                // The fix label is optional; an empty m_Fix leaves the third column of that row
                // blank.
                if (!string.IsNullOrEmpty(fix))
                {
                    var txbFix = new TextBlock();
                    txbFix.Text = fix;
                    txbFix.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    txbFix.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    txbFix.Margin = new Thickness(2, 2, 2, 2);
                    txbFix.SetValue(Grid.RowProperty, row);
                    txbFix.SetValue(Grid.ColumnProperty, fixColumn);
                    m_AlgorithmParamPanel.Children.Add(txbFix);
                }
            }
        }

        #region 事件...

        /// <summary>
        /// Uses named methods rather than lambdas so RemoveEvent can detach exactly these
        /// delegates. Removing one that was never added does nothing, which keeps the first
        /// SetParam call harmless.
        /// </summary>
        private void AddEvent()
        {
            btnSetDefaultValue.Click += new RoutedEventHandler(btnSetDefaultValue_Click);
            btnSure.Click += new RoutedEventHandler(btnSure_Click);
            btnCancle.Click += new RoutedEventHandler(btnCancle_Click);
        }

        private void RemoveEvent()
        {
            btnSetDefaultValue.Click -= new RoutedEventHandler(btnSetDefaultValue_Click);
            btnSure.Click -= new RoutedEventHandler(btnSure_Click);
            btnCancle.Click -= new RoutedEventHandler(btnCancle_Click);
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            // 参数填入，TextBox型
            foreach (var txb in m_lstTextBox)
            {
                // An empty box is skipped, so clearing a field keeps the parameter's previous
                // value instead of saving an empty string.
                string value = txb.Text;
                if (txb.Tag != null && !string.IsNullOrEmpty(value))
                {
                    var algorithmParam = txb.Tag as AlgorithmParam;
                    algorithmParam.m_Value = value;
                }
            }
            // 参数填入，ComboBox型
            foreach (ComboBox cbb in m_lstComboBox)
            {
                if (cbb.Tag != null && cbb.SelectedItem != null)
                {
                    DropDownAlgorithmParam algorithmParam = cbb.Tag as DropDownAlgorithmParam;
                    // The shown item text is mapped back through GetValue, so m_Value stores the
                    // option's underlying value, not the label.
                    algorithmParam.m_Value = algorithmParam.GetValue(cbb.SelectedItem.ToString()).ToString();
                }
            }

            // 保存参数
            {
                string errMsg;
                // Saving happens after both loops have copied the edits into the parameter
                // objects. A failed save only shows the returned message, and the edited values
                // stay in memory.
                bool ret = m_ShockManager.SaveFile(out errMsg);
                if (!ret)
                {
                    MessageBox.Show(errMsg);
                }
            }

        }

        /// <summary>
        /// 默认参数值
        /// </summary>
        private void btnSetDefaultValue_Click(object sender, RoutedEventArgs e)
        {
            // Resets only the editors. The parameters themselves change only when the save button
            // is pressed afterwards.
            foreach (TextBox txb in m_lstTextBox)
            {
                if (txb.Tag != null)
                {
                    var algorithmParam = txb.Tag as AlgorithmParam;
                    txb.Text = algorithmParam.m_DefaultValue;
                }
            }
            foreach (var cbb in m_lstComboBox)
            {
                if (cbb.Tag != null)
                {
                    DropDownAlgorithmParam algorithmParam = cbb.Tag as DropDownAlgorithmParam;
                    cbb.SelectedIndex = algorithmParam.GetDefaultSelectIndex();
                }
            }
        }
        #endregion

        #region IShockView 成员..
        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            // Detaching the click handlers is the only cleanup; the parameter objects and controls
            // are left as they are.
            RemoveEvent();
        }

        /// <summary>
        /// 获得内容
        /// </summary>
        public UserControl GetUserControl()
        {
            // The control hosts itself, so the caller can place this instance directly in its
            // layout.
            return this;
        }

        #endregion
    }
}
