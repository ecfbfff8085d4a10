/*
 * A ComboBox that shows its items as check boxes so that several can be chosen at once. A private
 * ObservableCollection holds the chosen items in the order they were checked. Each change to it
 * rebuilds the SelectedItems and SelectedIndexes lists in place, hooks item containers that are
 * not yet loaded, and recomputes DisplayText by reflection. Check box events add to and remove
 * from that collection, and setting SelectedIndexes rebuilds it from scratch. A bubbling
 * SelectedItemsChanged event reports each change, because the plain lists send no notification of
 * their own.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Reflection;
using System.Windows.Data;
using System.Collections;
using System.Windows.Media;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
namespace FenbeVel
{
    /// <summary>
    /// Setting DisplayPropertyPath builds the check box item template that this class relies on,
    /// and the CheckBox handlers in that template drive the selection.
    /// </summary>
    public class MultiComboBox : ComboBox
    {
        static MultiComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiComboBox), new FrameworkPropertyMetadata(typeof(MultiComboBox)));

            // The metadata default is null rather than a list, so no single list is shared by
            // every instance; the constructor gives each control its own list.
            SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(MultiComboBox), new PropertyMetadata(null));
            SplitTextProperty = DependencyProperty.Register("SplitText", typeof(string), typeof(MultiComboBox), new PropertyMetadata(";"));
            DisplayTextProperty = DependencyProperty.Register("DisplayText", typeof(string), typeof(MultiComboBox), new PropertyMetadata(""));
            DisplayPropertyPathProperty = DependencyProperty.Register("DisplayPropertyPath", typeof(string), typeof(MultiComboBox), new PropertyMetadata(null, OnDisplayPropertyPath_Changed));
            // The change callback rebuilds the whole selection from the indexes. The default is
            // null for the same reason as SelectedItems above.
            SelectedIndexesProperty = DependencyProperty.Register("SelectedIndexes", typeof(List<int>), typeof(MultiComboBox), new PropertyMetadata(null, OnSelectedIndexes_Changed));
            // Only -1 means no limit; see HasMaxSelectedCount.
            MaxSelectedCountProperty = DependencyProperty.Register("MaxSelectedCount", typeof(int), typeof(MultiComboBox), new PropertyMetadata(-1));
            SelectedItemsChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemsChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MultiComboBox));
        }

        public static readonly DependencyProperty SelectedItemsProperty;
        /// <summary>
        /// 选中的项
        /// </summary>
        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            // The setter is private and the list is only ever cleared and refilled in place, so
            // bindings to this property see no change. Listeners should use SelectedItemsChanged
            // instead.
            private set { SetValue(SelectedItemsProperty, value); }
        }
        public static readonly DependencyProperty SplitTextProperty;
        public string SplitText
        {
            get { return (string)GetValue(SplitTextProperty); }
            set { SetValue(SplitTextProperty, value); }
        }

        public static readonly DependencyProperty DisplayTextProperty;
        /// <summary>
        /// 包含选定项文本的文本
        /// </summary>
        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }

        public static readonly DependencyProperty DisplayPropertyPathProperty;
        /// <summary>
        /// 显示属性在选定项属性上的路径
        /// </summary>
        public string DisplayPropertyPath
        {
            get { return (string)GetValue(DisplayPropertyPathProperty); }
            set { SetValue(DisplayPropertyPathProperty, value); }
        }

        public static readonly DependencyProperty SelectedIndexesProperty;
        /// <summary>
        /// 选定项的索引集
        /// </summary>
        public List<int> SelectedIndexes
        {
            get { return (List<int>)GetValue(SelectedIndexesProperty); }
            set
            {
                // This stores a copy, so the control's later in-place edits never touch the
                // caller's list. Bindings and SetValue skip this setter and store the list itself.
                if (value != null) value = value.ToList();
                SetValue(SelectedIndexesProperty, value);
            }
        }

        public static readonly DependencyProperty MaxSelectedCountProperty;
        /// <summary>
        /// 可选择的最大数量。默认为不受限制(-1)
        /// </summary>
        public int MaxSelectedCount
        {
            get { return (int)GetValue(MaxSelectedCountProperty); }
            set { SetValue(MaxSelectedCountProperty, value); }
        }

        public static readonly RoutedEvent SelectedItemsChangedEvent;
        /// <summary>
        /// 选择的项目改变事件
        /// </summary>
        public event RoutedEventHandler SelectedItemsChanged
        {
            add { AddHandler(SelectedItemsChangedEvent, value); }
            remove { RemoveHandler(SelectedItemsChangedEvent, value); }
        }

        private static void OnDisplayPropertyPath_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiComboBox).OnDisplayPropertyPath_Changed(e);
        }

        /// <summary>
        /// Each new path builds a new template, whose CheckBox content is bound to that path on the
        /// item.
        /// </summary>
        private void OnDisplayPropertyPath_Changed(DependencyPropertyChangedEventArgs e)
        {
            ItemTemplate = CreateItemTemplate();
        }

        private static void OnSelectedIndexes_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiComboBox).OnSelectedIndexes_Changed(e);
        }

        /// <summary>
        /// The handler is detached around Clear so that emptying the collection does not rebuild
        /// the lists mid-way. It is then reattached, so each Add below rebuilds SelectedItems and
        /// SelectedIndexes.
        /// </summary>
        private void OnSelectedIndexes_Changed(DependencyPropertyChangedEventArgs e)
        {
            cachedSelectedItems.CollectionChanged -= cachedSelectedItems_CollectionChanged;
            cachedSelectedItems.Clear();
            cachedSelectedItems.CollectionChanged += cachedSelectedItems_CollectionChanged;

            if (SelectedIndexes != null)
            {
                // The loop runs over a copy because every Add clears and refills SelectedIndexes
                // in place. For example, [2, 5, 2] with 4 items skips 5 as out of range and skips
                // the second 2 as a duplicate, leaving [2].
                foreach (int index in SelectedIndexes.ToList())
                {
                    if (index >= 0 && Items.Count > index)
                    {
                        if (!cachedSelectedItems.Contains(Items[index]))
                        {
                            cachedSelectedItems.Add(Items[index]);
                        }
                    }
                }
            }

            // With nothing added, no CollectionChanged fired, so the lists and the text are reset
            // here by hand.
            if (cachedSelectedItems.Count == 0)
            {
                SelectedItems.Clear();
                UpdateDisplayText();
            }

            RaiseSelectedItemsChangedEvent();
        }

        private static void OnMaxSelectedCount_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MultiComboBox).OnMaxSelectedCount_Changed(e);
        }

        /// <summary>
        /// 验证超过数量处理
        /// </summary>
        /// <param name="e"></param>
        private void OnMaxSelectedCount_Changed(DependencyPropertyChangedEventArgs e)
        {
            if (cachedSelectedItems.Count <= MaxSelectedCount)
            {
                RaiseSelectedItemsChangedEvent();
                return;
            }

            int count = cachedSelectedItems.Count - MaxSelectedCount;
            for (int i = 0; i < count; i++)
            {
                cachedSelectedItems.RemoveAt(0);
            }

            RaiseSelectedItemsChangedEvent();
        }

        /// <summary>
        /// 加载选中的项
        /// </summary>
        private void LoadSelectedItems()
        {
            // Containers exist only after generation has finished. Until then, there is nothing to
            // hook.
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                if (this.HasItems)
                {
                    foreach (var item in this.Items)
                    {
                        ComboBoxItem itemContainer = this.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;
                        if (!itemContainer.IsLoaded)
                        {
                            // Removing the handler before adding it keeps a container from being
                            // hooked twice when this runs on every collection change.
                            itemContainer.Loaded -= itemContainer_Loaded;
                            itemContainer.Loaded += new RoutedEventHandler(itemContainer_Loaded);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the master record of the selection, oldest first; index 0 is the first item
        /// evicted when MaxSelectedCount is exceeded.
        /// </summary>
        ObservableCollection<object> cachedSelectedItems;

        public MultiComboBox()
        {
            // The order matters: the collection and SelectedItems must exist before
            // SelectedIndexes is set, because its change callback uses both.
            cachedSelectedItems = new ObservableCollection<object>();
            cachedSelectedItems.CollectionChanged += cachedSelectedItems_CollectionChanged;
            SelectedItems = new List<object>();
            SelectedIndexes = new List<int>();
        }
        /// <summary>
        /// 加载时将绑定到选定的项
        /// </summary>
        private void itemContainer_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBoxItem item = sender as ComboBoxItem;

            // The container's CheckBox is the one that ExcelGrid.GetVisualChild returns for it.
            CheckBox checkBox = ExcelGrid.GetVisualChild<CheckBox>(item);

            if (checkBox != null)
            {
                // The item's DataContext is the data item, so its position in Items is compared
                // with the stored indexes.
                int index = this.Items.IndexOf(item.DataContext);
                //处理默认选择的项
                if (this.SelectedIndexes != null && SelectedIndexes.Contains(index))
                {
                    checkBox.IsChecked = true;
                }
                else
                {
                    checkBox.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 创建一个项模板
        /// </summary>
        /// <returns></returns>
        private DataTemplate CreateItemTemplate()
        {
            // The CheckBox inherits the data item as its DataContext. The Checked and Unchecked
            // handlers use that DataContext to know which item was toggled.
            FrameworkElementFactory ElementFactory = new FrameworkElementFactory(typeof(CheckBox));
            ElementFactory.SetValue(ContentControl.ContentProperty, new Binding(DisplayPropertyPath));
            ElementFactory.SetValue(CheckBox.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);

            ElementFactory.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(CheckBox_Checked));
            ElementFactory.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(CheckBox_Unchecked));
            ElementFactory.SetValue(FrameworkElement.NameProperty, "Part_CheckBox");
            ElementFactory.SetValue(FrameworkElement.MarginProperty,
                new Thickness(0, 4, 0, 4));

            // The CheckBox is wrapped in a DockPanel so that it can stretch across the row.
            FrameworkElementFactory element = new FrameworkElementFactory(typeof(DockPanel));
            element.AppendChild(ElementFactory);
            DataTemplate ItemTemplate = new DataTemplate();
            ItemTemplate.VisualTree = element;
            return ItemTemplate;
        }

        /// <summary>
        /// 处理checkbox取消选定
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cachedSelectedItems.Contains(cb.DataContext))
            {
                cachedSelectedItems.Remove(cb.DataContext);
            }
            RaiseSelectedItemsChangedEvent();
        }

        /// <summary>
        /// 处理CheckBox选中事件
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // The check avoids a duplicate entry when a check box is checked again for an item
            // that is already cached, such as one restored in itemContainer_Loaded.
            if (!cachedSelectedItems.Contains(cb.DataContext))
            {
                cachedSelectedItems.Add(cb.DataContext);

                //处理超过数量问题
                if (HasMaxSelectedCount && cachedSelectedItems.Count > MaxSelectedCount)
                {
                    object removed = cachedSelectedItems[0];
                    cachedSelectedItems.RemoveAt(0);
                    UncheckItem(removed);
                }
            }

            RaiseSelectedItemsChangedEvent();
        }

        private void UncheckItem(object item)
        {
            // There is no container for an item whose container has not been generated, so the
            // visible box is left alone. The item is still removed from the selection.
            ComboBoxItem container = this.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;
            if (container == null) return;
            CheckBox checkBox = ExcelGrid.GetVisualChild<CheckBox>(container);
            if (checkBox != null) checkBox.IsChecked = false;
        }

        /// <summary>
        /// 更新显示文本
        /// </summary>
        private void UpdateDisplayText()
        {
            // The text is cleared first, so it stays empty whenever no property can be resolved.
            DisplayText = "";

            if (SelectedItems.Count > 0)
            {
                List<string> list = new List<string>();
                object selectedItem = SelectedItems[0];
                Type t = selectedItem.GetType();
                // DisplayPropertyPath is looked up as one public property name on the first
                // selected item's type, not as a dotted binding path. That PropertyInfo is then
                // reused for every item.
                System.Reflection.PropertyInfo p = DisplayPropertyPath == null ? null : t.GetProperty(DisplayPropertyPath);
                if (p == null) return;

                foreach (var item in SelectedItems)
                {
                    object obj = p.GetValue(item, null);
                    if (obj == null) continue;
                    list.Add(obj.ToString());
                };


                // Items whose value is null are left out. For example, names "A" and "B" with the
                // default ";" give "A;B".
                DisplayText = string.Join(SplitText, list);
            }
        }

        /// <summary>
        /// 引发 SelectedItemsChanged路由事件
        /// </summary>
        private void RaiseSelectedItemsChangedEvent()
        {
            // The control itself is the source, and the event bubbles up to ancestor elements.
            RoutedEventArgs arg = new RoutedEventArgs(SelectedItemsChangedEvent, this);
            RaiseEvent(arg);
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            LoadSelectedItems();
        }

        /// <summary>
        /// 是否有最大值
        /// </summary>
        private bool HasMaxSelectedCount
        {
            // Any value other than -1 counts as a limit, including 0 and other negative numbers.
            get { return MaxSelectedCount != -1; }
        }

        /// <summary>
        /// 将SelectedItems，SelectedIndexes集合变化与cachedSelectedItems关联
        /// </summary>
        private void cachedSelectedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Both lists are rebuilt in selection order. An item that is not in Items gets index
            // -1 from IndexOf.
            this.SelectedItems.Clear();
            if (this.SelectedIndexes != null) this.SelectedIndexes.Clear();
            foreach (var item in (cachedSelectedItems as IEnumerable<object>))
            {
                this.SelectedItems.Add(item);
                if (this.SelectedIndexes != null) this.SelectedIndexes.Add(this.Items.IndexOf(item));
            }
            // Containers that are still loading are hooked so that their boxes match the new
            // selection, and the display text is recomputed.
            LoadSelectedItems();
            UpdateDisplayText();
        }
    }
}
