/*
 * Dialog for choosing which sample statuses stay shown, paged through a list box. SetParam builds
 * one checkable item per status from the shown flags in a StaticStatusParam. The page selector
 * fills the bound page list from that full list, and the Sure button writes the check states back
 * into the parameter's ShowPos list. Handlers are attached in the constructor and detached on each
 * exit path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using FenbeVel;

namespace ViewControl
{
	/// <summary>
	/// SampleStatusFilterWindow.xaml 的交互逻辑
	/// </summary>
	public partial class SampleStatusFilterWindow : DHWindow
	{
        /// <summary>
        /// Every item across all pages; SampleStatusItems holds only the current page and is the
        /// list box's ItemsSource.
        /// </summary>
        private List<SampleStatusCheckedItem> AllSampleStatusItems = null;
        private List<SampleStatusCheckedItem> SampleStatusItems = null;

        private StaticStatusParam m_StaticStatusParam = null;

		public SampleStatusFilterWindow()
		{
			this.InitializeComponent();
           
			// Insert code required on object creation below this point.
            AllSampleStatusItems = new List<SampleStatusCheckedItem>();
            SampleStatusItems = new List<SampleStatusCheckedItem>();

            
            AddEvent();
		}

        public List<SampleStatusCheckedItem> GetSampleStatus()
        {
            return SampleStatusItems;

        }
        /// <summary>
        /// lstShowPos must hold at least as many entries as lstSampleStatus, since it is read at
        /// the same index. A null or empty array returns before the parameter is stored, so Sure
        /// then changes no flags.
        /// </summary>
        public void SetParam(Algorithm.CMTSSampleStatus[] lstSampleStatus,StaticStatusParam _Param)
        {
            if (lstSampleStatus == null || lstSampleStatus.Length == 0)
            {
                return;
            }
            m_StaticStatusParam = _Param;

            List<ShowPos> lstShowPos = m_StaticStatusParam.m_lstShowPos;

            
            this.AllSampleStatusItems.Clear();
            for (int i = 0; i < lstSampleStatus.Length; i++)
            {

                SampleStatusCheckedItem SampleStatus = new SampleStatusCheckedItem();
                // Index is the position in both arrays, which btnSure_Click later uses to find the
                // matching ShowPos.
                SampleStatus.Index = i;
                // m_Time is decoded with DateTime.FromBinary and formatted with
                // CommonDefine.TimeFormat.
                SampleStatus.Name = lstSampleStatus[i].m_Status + "      " + DateTime.FromBinary(lstSampleStatus[i].m_Time).ToString(CommonDefine.TimeFormat);

                if (lstShowPos[i].IsShow)
                {
                    SampleStatus.IsSelect = true;
                }
                else
                {
                    SampleStatus.IsSelect = false;
                }
                AllSampleStatusItems.Add(SampleStatus);
            }
           
            // The list box shows only the page list, which is filled by
            // m_PageSelectView_PageIndexChanged.
            listBoxSampleStatus.ItemsSource = SampleStatusItems;
            m_PageSelectView.SetMaxColumnCount(CommonDefine.FilterMaxColumnCount);
            m_PageSelectView.SetTotalCount(lstSampleStatus.Length, true);
        }
        private void AddEvent()
        {
            btnSelectAll.Click += new RoutedEventHandler(btnSelectAll_Click);
            btnDisSelectAll.Click += new RoutedEventHandler(btnDisSelectAll_Click);
            btnSure.Click += new RoutedEventHandler(btnSure_Click);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            m_PageSelectView.PageIndexChanged += new Action<int>(m_PageSelectView_PageIndexChanged);

        }
        private void RemoveEvent()
        {
            btnSelectAll.Click -= new RoutedEventHandler(btnSelectAll_Click);
            btnDisSelectAll.Click -= new RoutedEventHandler(btnDisSelectAll_Click);
            btnSure.Click -= new RoutedEventHandler(btnSure_Click);
            btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            m_PageSelectView.PageIndexChanged -= new Action<int>(m_PageSelectView_PageIndexChanged);

        }

        /// <summary>
        /// Pages are 1-based: with 200 items per page, page 2 copies indexes 200 through 399,
        /// stopping early at the end of the full list.
        /// </summary>
        public void m_PageSelectView_PageIndexChanged(int pageIndex)
        {
            int StartIndex = (pageIndex - 1) * (CommonDefine.FilterMaxColumnCount);
            int EndIndex = pageIndex * (CommonDefine.FilterMaxColumnCount);

            this.SampleStatusItems.Clear();
            for (int i = StartIndex; i < EndIndex; i++)
            {
                if (i >= AllSampleStatusItems.Count)
                {
                    break;
                }
                this.SampleStatusItems.Add(AllSampleStatusItems[i]);
            }
           

            // A plain List raises no change notices, so the list box must be refreshed after the
            // page list is rebuilt.
            listBoxSampleStatus.Items.Refresh();
        }

    

       
        /// <summary>
        /// Only the visible page is affected; items on other pages keep their state.
        /// </summary>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (SampleStatusCheckedItem SampleStatus in SampleStatusItems)
            {
                SampleStatus.IsSelect = true;
            }
        }
        private void btnDisSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (SampleStatusCheckedItem SampleStatus in SampleStatusItems)
            {
                SampleStatus.IsSelect = false;
            }
        }
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            // Unchecked items from every page, not just the visible one.
            List<SampleStatusCheckedItem> lstDelSampleStatus = AllSampleStatusItems.FindAll(F => F.IsSelect == false);
            if (m_StaticStatusParam != null)
            {
                // All positions are first marked shown, then each unchecked item's Index hides its
                // ShowPos, so the flags end up matching the check boxes.
                m_StaticStatusParam.m_lstShowPos.ForEach(F => F.IsShow = true);
                foreach (SampleStatusCheckedItem SampleStatus in lstDelSampleStatus)
                {
                    m_StaticStatusParam.m_lstShowPos[SampleStatus.Index].IsShow = false;
                }
            }

            this.DialogResult = true;
            RemoveEvent();
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            RemoveEvent();
            this.Close();
        }

        /// <summary>
        /// RemoveEvent may already have run from a button; removing handlers that are already
        /// detached has no effect.
        /// </summary>
        private void SampleStatusFilterWindow_Closed(object sender, EventArgs e)
        {
            RemoveEvent();
            SampleStatusItems.Clear();
            AllSampleStatusItems.Clear();
        }

        
    }

    public class SampleStatusCheckedItem : System.ComponentModel.INotifyPropertyChanged
    {
        private bool m_isSelected;
        /// <summary>
        /// Raises PropertyChanged so bound check boxes update when select-all or clear-all sets the
        /// value in code.
        /// </summary>
        public bool IsSelect
        {
            get { return m_isSelected; }
            set { m_isSelected = value; OnPropertyChanged("IsSelect"); }
        }
        public string Name { get; set; }
        public int Index { get; set; }

        #region INotifyPropertyChanged 成员
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

   
        
   
  
}
