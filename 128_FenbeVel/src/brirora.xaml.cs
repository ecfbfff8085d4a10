/*
 * A WPF user control that wraps a non-editable combo box `cmb` and offers a list of integers built
 * from MinValue, MaxValue and Step, either the values themselves or powers of two. Value and
 * SelectedIndex are dependency properties kept in step with the combo box in both directions.
 * Every dependency property shares one change callback, which picks its work by property name and
 * rebuilds the list when a range setting changes. Picking an item, in the list or with the mouse
 * wheel while the control has focus, writes SelectedIndex and Value and then raises ValueChanged.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenbeVel
{
    /// <summary>
    /// BriroRa.xaml 的交互逻辑
    /// </summary>
    public partial class BriroRa : UserControl
    {
        #region "成员变量"

        /// <summary>
        /// Backs IsExponential; when true, the list holds 2 to the power of each stepped value
        /// instead of the value itself.
        /// </summary>
        private bool _isExponential;   // 是否指数增长
        #region "Dependency Properties"

        /// <summary>
        /// Default 0; a change rebuilds the item list.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty;
        /// <summary>
        /// Default 10; with the other defaults the list is 0 through 10, eleven items.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty;
        /// <summary>
        /// Default 1; the validate callback rejects zero and negatives, so the LoadItems loops
        /// always advance.
        /// </summary>
        public static readonly DependencyProperty StepProperty;
        /// <summary>
        /// Default 0; a change selects the matching item only if the list contains it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;
        /// <summary>
        /// Default -1, meaning nothing selected.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty;

        #endregion

        /// <summary>
        /// Backing delegate for ValueChanged, swapped atomically by the accessors below.
        /// </summary>
        private RoutedEventHandler ValueChangedEvent;   // 值变更事件

        #endregion

        #region "构造函数"

        /// <summary>
        /// Items must exist before LoadItems runs, since LoadItems clears and refills it.
        /// </summary>
        public BriroRa()
        {
            // 初始化控件
            InitializeComponent();

            // 初始化选项集合
            Items = new Int32Collection();

            // 设置非编辑窗体
            cmb.IsEditable = false;

            // 初始化选项
            LoadItems();

            #region "事件处理"

            // This handler is the only place that raises ValueChanged.
            cmb.SelectionChanged += new SelectionChangedEventHandler(cmb_SelectionChanged);

            #region "滚动条"

            // The wheel handler is attached only while focused, so scrolling over an unfocused
            // control does not change the value.
            GotFocus += delegate(object d, RoutedEventArgs e)
            {
                MouseWheel += new MouseWheelEventHandler(BriroRa_MouseWheel);
            };


            // Removing a new delegate instance works because delegates to the same method on the
            // same target compare equal.
            LostFocus += delegate(object d, RoutedEventArgs e)
            {
                MouseWheel -= new MouseWheelEventHandler(BriroRa_MouseWheel);
            };

            #endregion

            #endregion
        }

        #endregion

        #region "方法"

        /// <summary>
        /// 选项变更事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 设置选中索引
            SelectedIndex = cmb.SelectedIndex;

            // An index of -1 (selection cleared) updates SelectedIndex but leaves Value unchanged
            // and raises no event.
            if (SelectedIndex >= 0)
            {
                // Writing Value runs the change callback, which assigns the same item back to cmb;
                // that is no change, so this handler is not re-entered.
                Value = (int)cmb.SelectedItem;

                OnValueChanged(this, e);
            }
        }

        /// <summary>
        /// 滚动条事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BriroRa_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // 向后滚动
            if (e.Delta > 0)
            {
                // A positive Delta moves to the next item, stopping at the last one; from index -1
                // it goes to 0.
                if (cmb.Items.Count > cmb.SelectedIndex + 1)
                {
                    cmb.SelectedIndex = cmb.SelectedIndex + 1;
                }
            }
            // 向前滚动
            else
            {
                // A Delta of zero or less moves back one item, stopping at index 0.
                if (cmb.SelectedIndex > 0)
                {
                    cmb.SelectedIndex = cmb.SelectedIndex - 1;
                }
            }
        }

        /// <summary>
        /// 减法控制
        /// </summary>
        private void Abatement()
        {
            // 当前值如果小于最小值则设为最小值
            if (Value - Step < MinValue)
            {
                // Clamps instead of overshooting, for example Value 3, Step 5, MinValue 0 gives 0.
                Value = MinValue;
            }
            else
            {
                Value -= Step;
            }
        }

        /// <summary>
        /// 加法控制
        /// </summary>
        private void Accretion()
        {
            // 当前值如果大于最大值则设为最大值
            if (Value + Step > MaxValue)
            {
                // For example Value 8, Step 5, MaxValue 10 gives 10 rather than 13.
                Value = MaxValue;
            }
            else
            {
                Value += Step;
            }
        }

        #region "属性"

        #region "可读写属性"

        /// <summary>
        /// 是否指数增长
        /// </summary>
        public Boolean IsExponential
        {
            // The flag is a plain field rather than a dependency property, so it does not run the
            // shared change callback.
            get
            {
                return _isExponential;
            }
            set
            {
                // Rebuilds only on a real change, avoiding a needless reset of the combo box
                // source.
                if (!value.Equals(_isExponential))
                {
                    _isExponential = value;

                    LoadItems();
                }
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// 步长
        /// </summary>
        public int Step
        {
            get { return (int)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// 当前索引
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
        #endregion

        #region "只读属性"

        /// <summary>
        /// 所有选项
        /// </summary>
        public Int32Collection Items
        {
            // Rebuilt in place by LoadItems; the instance itself is set once in the constructor.
            get;
            private set;
        }

        #endregion

        #region "属性构造函数"

        /// <summary>
        /// 属性变更回调
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        protected static void PropertyValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as BriroRa).PropertyValueChanged(args);
        }

        /// <summary>
        /// 属性变更处理
        /// </summary>
        /// <param name="args"></param>
        protected void PropertyValueChanged(DependencyPropertyChangedEventArgs args)
        {
            // 发生变化的属性名
            string name = args.Property.Name;

            #region "值"

            // If Value is set directly to a number not in the list, nothing happens and the combo
            // box keeps its old selection.
            if (name == "Value")
            {
                if (Items.Contains(Value))
                {
                    // Selecting the item raises SelectionChanged when it differs, and that handler
                    // raises ValueChanged.
                    cmb.SelectedItem = Value;
                    return;
                }
            }
            #endregion

            #region "选项"
            else if (name == "SelectedIndex")
            {
                // Negative indexes pass this check, so -1 clears the combo box selection; an index
                // past the end is ignored.
                if (Items.Count > this.SelectedIndex)
                {
                    cmb.SelectedIndex = this.SelectedIndex;
                    return;
                }
            }
            #endregion

            #region "最小值"
            else if (name == "MinValue")
            {
                // Range changes rebuild the whole list, and any of MinValue, MaxValue or Step ends
                // up here.
                LoadItems();
                return;
            }
            #endregion

            #region "最大值"
            else if (name == "MaxValue")
            {
                LoadItems();
                return;
            }
            #endregion

            #region "步长"
            else if (name == "Step")
            {
                LoadItems();
                return;
            }
            #endregion
        }

        /// <summary>
        /// 加载选项
        /// </summary>
        private void LoadItems()
        {
            // Counts from MinValue to MaxValue inclusive by Step; if MinValue exceeds MaxValue the
            // list stays empty.
            int val;

            // 获取索引选项
            Items.Clear();

            // 判断是否设置了是否指数变化
            if (IsExponential)
            {
                // 指数变化加载选项
                for (val = MinValue; val <= MaxValue; val += Step)
                {
                    // The counter is the exponent, so Min 0, Max 3, Step 1 gives 1, 2, 4, 8, and
                    // Value must equal one of these results to be selected.
                    Items.Add((int)Math.Pow(2, val));
                }
            }
            else    // 非指数变化加载选项
            {
                for (val = MinValue; val <= MaxValue; val += Step)
                {
                    // Min 0, Max 10, Step 3 gives 0, 3, 6, 9; MaxValue appears only when the steps
                    // land on it.
                    Items.Add(val);
                }
            }

            // 设置选项
            cmb.ItemsSource = null;
            // Setting null first makes the combo box take the rebuilt collection, since assigning
            // the same instance again would not count as a change.
            cmb.ItemsSource = Items;

            // 选中当前值
            if (Items.Contains(Value))
            {
                // Restores the selection after the rebuild only when the current Value is still
                // offered.
                cmb.SelectedItem = Value;
            }
        }

        /// <summary>
        /// 判断是否整数
        /// </summary>
        /// <param name="value">判断的值</param>
        /// <returns>判断结果</returns>
        protected static bool IsIntCollection(object value)
        {
            // Returns true for an empty sequence and false for anything that is not enumerable.
            if (value is System.Collections.IEnumerable)
            {
                var colleciton = value as System.Collections.IEnumerable;

                var enumerator = colleciton.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        // 获取对象
                        var obj = enumerator.Current;

                        if (!(obj is int))
                            return false;
                    }
                }
                finally
                {
                    // Runs even on the early return, so an enumerator that holds resources is
                    // always released.
                    var disposable = enumerator as IDisposable;

                    if (disposable != null)
                        disposable.Dispose();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否为正整数
        /// </summary>
        /// <param name="value">判断的值</param>
        /// <returns>判断结果</returns>
        protected static bool IsPositiveValidity(object value)
        {
            // Used as the Step validate callback; a boxed int of 1 or more passes, anything else
            // makes SetValue fail.
            return value is int && (int)value > 0;
        }

        #endregion

        #endregion

        #region "事件"

        /// <summary>
        /// 值变更事件
        /// </summary>
        public event RoutedEventHandler ValueChanged
        {
            add
            {
                // Lock-free add: take a snapshot, combine it with the handler, and store the
                // result only if the field still holds the snapshot.
                var obj1 = this.ValueChangedEvent;

                while (true)
                {
                    // 比较交换
                    var obj2 = obj1;

                    var obj3 = (RoutedEventHandler)System.Delegate.Combine(obj2, value);

                    obj1 = System.Threading.Interlocked.CompareExchange(
                        ref this.ValueChangedEvent, obj3, obj2);

                    // If another thread changed the field meanwhile, CompareExchange returns that
                    // newer value and the loop retries from it.
                    if (obj1 == obj2)
                    {
                        return;
                    }
                }
            }
            remove
            {
                var obj1 = this.ValueChangedEvent;

                while (true)
                {
                    // 比较交换
                    var obj2 = obj1;

                    // Same retry scheme as add; removing a handler that is not present leaves the
                    // list as it was.
                    var obj3 = (RoutedEventHandler)System.Delegate.Remove(obj2, value);

                    obj1 = System.Threading.Interlocked.CompareExchange(
                        ref this.ValueChangedEvent, obj3, obj2);

                    if (obj1 == obj2)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 值变更事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnValueChanged(object sender, RoutedEventArgs e)
        {
            // Raises with the SelectionChangedEventArgs passed from the selection handler, typed
            // as RoutedEventArgs.
            if (ValueChangedEvent != null)
            {
                this.ValueChangedEvent(sender, e);
            }
        }

        #endregion

        #region "静态构造函数"

        static BriroRa()
        {
            // Each registration routes changes to the one static callback, which casts the object
            // back to this control and switches on the property name.
            MinValueProperty =
                DependencyProperty.Register("MinValue",
                                            typeof(int),
                                            typeof(BriroRa),
                                            new PropertyMetadata(0, PropertyValueChanged));

            MaxValueProperty =
                DependencyProperty.Register("MaxValue",
                                            typeof(int),
                                            typeof(BriroRa),
                                            new PropertyMetadata(10, PropertyValueChanged));

            // The fifth argument is the validate callback, which checks a value before it is
            // stored.
            StepProperty =
                DependencyProperty.Register("Step",
                                            typeof(int),
                                            typeof(BriroRa),
                                            new PropertyMetadata(1, PropertyValueChanged),
                                            IsPositiveValidity);

            ValueProperty =
                DependencyProperty.Register("Value",
                                            typeof(int),
                                            typeof(BriroRa),
                                            new PropertyMetadata(0, PropertyValueChanged));

            SelectedIndexProperty =
                DependencyProperty.Register("SelectedIndex",
                                            typeof(int),
                                            typeof(BriroRa),
                                            new PropertyMetadata(-1, PropertyValueChanged));
        }
        #endregion
        #endregion

    }
}
