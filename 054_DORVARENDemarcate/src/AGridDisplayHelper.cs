/*
 * Abstract base for the grids that show calibration results, where T is the type of a range and K
 * the type of a standard value. It holds the grid, the selected channels, the range template, and
 * the range and standard being calibrated or selected in the grid. InitializeGrid wires the grid's
 * selection and click events to the virtual handlers, which subclasses override. Subclasses supply
 * FillGrid and ClearGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using OfficeReport.Excel;
using DH.Windows.Forms;
using DH.Xml;
using Trace = System.Diagnostics.Trace;

namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 呈现标定结果的网格的帮助类
	/// </summary>
	public abstract class AGridDisplayHelper<T, K>
	{
		#region 视图显示内容

		/// <summary>
		/// 获取或设置呈现标定结果的网格
		/// </summary>
		public RowMergedGrid DataGrid
		{
			get { return m_grid; }
			set { m_grid = value; }
		}

		/// <summary>
		/// 获取或设置标定结果网格

		/// </summary>
		private RowMergedGrid m_grid;

		/// <summary>
		/// 获取或设置是否显示零点
		/// </summary>
		public bool ShowZero
		{
			get { return m_showZero; }
			set { m_showZero = value; }
		}

		/// <summary>
		/// 获取或设置是否显示零点
		/// </summary>
		private bool m_showZero;
		#endregion

		/// <summary>
		/// Starts as an empty list; the setter stores the caller's list itself, so later changes to
		/// that list show here too.
		/// </summary>
		private List<Channel.Channel_Key> m_selectedChannel = new List<Channel.Channel_Key>();

		/// <summary>
		/// 获取或设置选定的通道

		/// </summary>
		public List<Channel.Channel_Key> SelectedChannel
		{
			get { return m_selectedChannel; }
			set { m_selectedChannel = value; }
		}

		/// <summary>
		/// Null until assigned; the voltage value helper searches it for the entry whose Scope
		/// equals DemarcatingScope.
		/// </summary>
		private List<MeasureRange<T, K>> m_Template;

		/// <summary>
		/// 获取或设置网格的项

		/// </summary>
		public List<MeasureRange<T, K>> Template
		{
			get { return m_Template; }
			set { m_Template = value; }
		}

		private DemarcateItem _mDemarcateItem;

		/// <summary>
		/// 获取或设置网格的项

		/// </summary>
		public DemarcateItem DemarcateItem
		{
			get { return _mDemarcateItem; }
			set { _mDemarcateItem = value; }
		}

		/// <summary>
		/// 获取或设置是否显示统计值
		/// </summary>
		public bool ShowStat
		{
			get { return m_showStat; }
			set { m_showStat = value; }
		}

		private bool m_showStat;

		/// <summary>
		/// Protected so that only the concrete grid helpers construct it.
		/// </summary>
		protected AGridDisplayHelper()
		{
		}

		protected void SetGridRowIndex(int index)
		{
			// Scrolls the grid so the given row becomes the first visible row; the index must name
			// an existing row.
			DataGrid.FirstDisplayedScrollingRowIndex = index;
		}

		/// <summary>
		/// 初始化网格
		/// </summary>
		public virtual void InitializeGrid()
		{
			// DataGridView不支持多选
			DataGrid.MultiSelect = false;

			#region 清除原有事件处理


			// The handlers are removed before they are added again, so repeated InitializeGrid
			// calls leave exactly one subscription of each; removing a handler that is not
			// attached has no effect.
			DataGrid.SelectionChanged -= OnDataGridSelectedChanged;
			DataGrid.CellClick -= OnDataGridCellClicked;

			#endregion

			// Merged-row information is dropped together with the columns, so a re-initialised
			// grid starts with no merged rows.
			DataGrid.DictorySpanRows.Clear();
			//清空通道列表

			DataGrid.Columns.Clear();

			DataGrid.SelectionChanged += OnDataGridSelectedChanged;
			DataGrid.CellClick += OnDataGridCellClicked;

		}

		/// <summary>
		///  数据网格单元点击
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnDataGridCellClicked(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// 数据网格选择行改变时执行的操作

		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnDataGridSelectedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// 填写标定结果
		/// </summary>
		public abstract void FillGrid(Signal signal, float measureValue);

		/// <summary>
		/// 填写标定结果
		/// </summary>
		/// <param name="signal"></param>
		/// <param name="measureValue"></param>
		public virtual void FillGrid(Signal signal, List<float> measureValue)
		{
		}

		/// <summary>
		/// 创建一个文本框网格列
		/// </summary>
		/// <param name="colName">网格列的名字</param>
		/// <param name="headerText">网格列的列头文字</param>
		/// <returns>返回一个DataGridViewTextBoxColumn对象</returns>
        protected DataGridViewTextBoxColumn CreateTextBoxColumn(string colName, string headerText)
		{
			return GridDisplayHelper.CreateTextBoxColumn(colName, headerText);
		}

		/// <summary>
		/// 清除网格内容
		/// </summary>
		public abstract void ClearGrid();

		/// <summary>
		/// Threshold for legal results: subclasses compare the absolute relative error against it,
		/// so the default of 1 accepts any error up to 100%.
		/// </summary>
		private float m_Precision = 1f;

		/// <summary>
		/// 判断合法性的阈值
		/// </summary>
		public float Precision
		{
			get { return m_Precision; }
			set { m_Precision = value; }
		}

		/// <summary>
		/// Has no documentation comment, unlike Precision above.
		/// </summary>
		private float m_AbsPrecision = 1f;
		public float AbsPrecision
		{
			get { return m_AbsPrecision; }
			set { m_AbsPrecision = value; }
		}

		/// <summary>
		/// default(T) and default(K) give 0 for the int and float arguments the subclasses use,
		/// until a standard is set.
		/// </summary>
		private T _mDemarcatingScope = default(T);
		private K _mDemarcatingStandard = default(K);
		/// <summary>
		/// 正在标定的量程

		/// </summary>
		public T DemarcatingScope
		{
			get { return _mDemarcatingScope; }
			set { _mDemarcatingScope = value; }
		}

		/// <summary>
		/// 正在标定的量值

		/// </summary>
		public K DemarcatingStandard
		{
			get { return _mDemarcatingStandard; }
			set { _mDemarcatingStandard = value; }
		}

		private T _selectedScope = default(T);
		/// <summary>
		/// 当前选中行的量程
		/// </summary>
		public T SelectedScope
		{
			get
			{
				return _selectedScope;
			}
			// Only subclasses change the selected range and standard, typically when the grid
			// selection changes.
			protected set
			{
				_selectedScope = value;
			}
		}

		/// <summary>
		/// 当前选中行对应的量值

		/// </summary>
		public K SelectedStandard
		{
			get
			{
				return _selectedValue;
			}
			protected set
			{
				_selectedValue = value;
			}
		}
		private K _selectedValue = default(K);

		/// <summary>
		/// 根据标定开始消息标记正在标定的标号

		/// </summary>
		/// <param name="machineId"></param>
		/// <param name="channelId"></param>
		public virtual void MarkDecmarcating(int machineId, int channelId)
		{
		}
		/// <summary>
		/// -1 means no channel is selected; the machine code below uses the same convention.
		/// </summary>
		private int _selectedChnIdx = -1;

		/// <summary>
		/// 选中的通道号
		/// </summary>
		public int SelectedChannelIndex
		{
			get
			{
				return _selectedChnIdx;
			}
			set
			{
				_selectedChnIdx = value;
			}
		}

		private int _selectedMachineCode = -1;

		/// <summary>
		/// 选中的模块号
		/// </summary>
		public int SelectedMachineCode
		{
			get
			{
				return _selectedMachineCode;
			}
			set
			{
				_selectedMachineCode = value;
			}
		}

		/// <summary>
		/// Set only by subclasses, next to the selected range and standard.
		/// </summary>
		public bool IsSelectedPositive
		{
			get { return _IsSelectedPositive; }
			protected set { _IsSelectedPositive = value; }
		}

		private bool _IsSelectedPositive;

		/// <summary>
		/// Publicly settable, unlike the other selection state.
		/// </summary>
		public bool IsUserSelected
		{
			get { return _IsUserSelected; }
			set { _IsUserSelected = value; }
		}

		private bool _IsUserSelected;

		/// <summary>
		/// 正负向标定
		/// </summary>
		private bool m_IsNegative;
		/// <summary>
		/// 正负向标定
		/// </summary>
		public bool IsNegative
		{
			get { return m_IsNegative; }
			set { m_IsNegative = value; }
		}
	}
}
