/*
 * A dialog that shows each ID in EIDAssManage.m_lstCanSupportID as a checkable item, named from
 * the ini configuration and pre-checked if it is in m_lstSelSupportID. Init has to be called
 * before the dialog is shown: it clears and rebuilds the items, sets the select-all box and
 * attaches the button handlers. While the dialog is open, each item's PropertyChanged keeps the
 * select-all box in step. On OK the checked IDs replace the contents of m_lstSelSupportID; closing
 * detaches all handlers and empties the items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Channel;


namespace ParamSetup
{
    /// <summary>
    /// 选择特征量参数设置窗口
    /// </summary>
    public partial class SelectPointParamWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// 特征点参数集合
        /// </summary>
        private ObservableCollection<WpfPointParam> m_PointParams;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectPointParamWindow()
        {
            InitializeComponent();

            this.m_PointParams = new ObservableCollection<WpfPointParam>();

            // The list box is bound to this one collection, so the later Clear and Add calls
            // update the display without rebinding.
            this.listBoxPointParam.ItemsSource = this.m_PointParams;

            this.Closed += new EventHandler(SelectPointParamWindow_Closed);
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectPointParamWindow_Closed(object sender, EventArgs e)
        {
            // Detaching and clearing on close releases the item subscriptions that point back to
            // this window.
            this.RemoveEvent();
            this.ClearPointParams();
        }

        /// <summary>
        /// 去掉事件
        /// </summary>
        private void RemoveEvent()
        {
            // Init calls this before AddEvent, so calling Init more than once never attaches a
            // handler twice. Removing a handler that was never attached does nothing.
            this.ckAll.Click -= new RoutedEventHandler(ckAll_Click);
            this.btnOK.Click -= new RoutedEventHandler(btnOK_Click);
            this.btnCancel.Click -= new RoutedEventHandler(btnCancel_Click);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.ckAll.Click += new RoutedEventHandler(ckAll_Click);
            this.btnOK.Click += new RoutedEventHandler(btnOK_Click);
            this.btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
        }


        /// <summary>
        /// 全选框事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            // With no items there is nothing to check or uncheck.
            if (this.m_PointParams == null || this.m_PointParams.Count == 0)
            {
                return;
            }

            // By the time Click runs, the checkbox has already toggled, so this is the new state
            // to apply to every item.
            bool ischecked = this.ckAll.IsChecked.Value;

            foreach (var item in this.m_PointParams)
            {
                if (item == null)
                {
                    continue;
                }

                // The item's handler is detached while IsChecked is set, so SetCkAllStatus is not
                // rerun for each item during the loop.
                this.RemovePropertyChangedEvent(item);

                item.IsChecked = ischecked;

                this.AddPropertyChangedEvent(item);
            }
        }

        /// <summary>
        /// 取消按钮事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns false to the
            // caller.
            this.DialogResult = false;
        }

        /// <summary>
        /// 确定按钮事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_PointParams != null && this.m_PointParams.Count > 0)
            {
                // Checked IDs are collected in display order.
                List<int> lstchoiceIDS = (from s in this.m_PointParams
                                          where s.IsChecked == true
                                          select s.ParamId).ToList();

                // The shared static list is emptied and refilled in place, so other code holding
                // the same list instance sees the new selection. If there are no items, the list
                // is left unchanged, but the result is still true.
                EIDAssManage.m_lstSelSupportID.Clear();

                for (int i = 0; i < lstchoiceIDS.Count; i++)
                {
                    EIDAssManage.m_lstSelSupportID.Add(lstchoiceIDS[i]);
                }
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        public void Init()
        {
            // Reset first so that a repeated Init rebuilds the list from scratch.
            this.RemoveEvent();
            this.ClearPointParams();

            // m_lstSelSupportID is used without a null check below, so it must not be null
            // whenever a supported ID has a name.
            List<int> lstSupportIDS = EIDAssManage.m_lstCanSupportID;

            List<int> lstSelSupportIDS = EIDAssManage.m_lstSelSupportID;

            if (lstSupportIDS != null && lstSupportIDS.Count > 0)
            {
                for (int i = 0; i < lstSupportIDS.Count; i++)
                {
                    int id = lstSupportIDS[i];

                    string name = "";

                    Channel.IniCfgQuery.GetParamName(id, out name);

                    // IDs with no configured name are not shown. Because OK rebuilds the selection
                    // from shown items only, such an ID is removed from m_lstSelSupportID when OK
                    // is pressed.
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    bool isChecked = lstSelSupportIDS.Contains(id);

                    WpfPointParam pointParam = WpfPointParam.CreatePointParam(name, id, isChecked);

                    // The handler is attached before the item goes into the bound collection, so
                    // later checkbox changes on it update the select-all box.
                    this.AddPropertyChangedEvent(pointParam);

                    this.m_PointParams.Add(pointParam);
                }
            }

            // Runs once after all items are added; with no items the select-all box ends up
            // unchecked.
            this.SetCkAllStatus();

            this.AddEvent();
        }

        /// <summary>
        /// 清空特征点参数
        /// </summary>
        private void ClearPointParams()
        {
            // Each item's handler is detached before the collection is emptied.
            if (this.m_PointParams == null || this.m_PointParams.Count == 0)
            {
                return;
            }

            foreach (var item in this.m_PointParams)
            {
                this.RemovePropertyChangedEvent(item);
            }

            this.m_PointParams.Clear();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="pointParam"></param>
        private void AddPropertyChangedEvent(WpfPointParam pointParam)
        {
            if (pointParam != null)
            {
                pointParam.PropertyChanged += new PropertyChangedEventHandler(pointParam_PropertyChanged);
            }
        }

        /// <summary>
        /// 去掉事件
        /// </summary>
        /// <param name="pointParam"></param>
        private void RemovePropertyChangedEvent(WpfPointParam pointParam)
        {
            if (pointParam != null)
            {
                pointParam.PropertyChanged -= new PropertyChangedEventHandler(pointParam_PropertyChanged);
            }
        }

        /// <summary>
        /// 属性改变处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void pointParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to IsChecked affect the select-all box; all other property changes are
            // ignored.
            switch (e.PropertyName)
            {
                case "IsChecked":
                    {
                        this.SetCkAllStatus();
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置全选框的状态
        /// </summary>
        private void SetCkAllStatus()
        {
            // The select-all box is checked only when the list is non-empty and every item is
            // checked. Example: three items with one unchecked gives false.
            bool ischeckedAll = false;

            if (this.m_PointParams != null && this.m_PointParams.Count > 0)
            {
                ischeckedAll = true;

                foreach (var item in this.m_PointParams)
                {
                    if (!item.IsChecked)
                    {
                        ischeckedAll = false;

                        break;
                    }
                }
            }

            this.ckAll.IsChecked = ischeckedAll;
        }
    }
}
