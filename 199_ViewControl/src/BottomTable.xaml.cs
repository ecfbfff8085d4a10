/*
 * Shows sampled signal values as a paged grid of records and lets the user capture, insert, delete
 * and export them. The records live in the TrialGlobal store passed to SetParam. The control keeps
 * only the total count and a buffer of the newest page. Whenever the page view raises
 * PageIndexChanged, it refills the grid-bound m_Records, from the buffer on the last page and from
 * ReadRecord otherwise. Capture, delete and load each update the buffer and count first and then
 * call SetTotalCount on the page view. InitUI or LoadLayOut builds one column per signal after the
 * fixed index and time columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using Algorithm;
using ObdeVio;
using FenbeVel;

namespace ViewControl
{
	/// <summary>
	/// BottomTable.xaml 的交互逻辑
	/// </summary>
	public partial class BottomTable : UserControl
	{
		#region MemberVar
		/// <summary>
		/// Minimum width given to each new signal column; resizing never sets a share smaller than
		/// this.
		/// </summary>
		private const int ColumnMinWidth = 100;

		/// <summary>
		/// Bound to the grid; holds only the records of the page on display and is rebuilt on each
		/// page change.
		/// </summary>
		private ObservableCollection<WpfRecord> m_Records;

		/// <summary>
		/// Newest records, at most one page; the last page is shown from here without reading the
		/// store.
		/// </summary>
		private List<WpfRecord> m_BufferRecord;

		private TrialGlobal m_StaticGlobal;

		/// <summary>
		/// Total number of stored records, kept in step with the store by hand; page counts and row
		/// numbers derive from it.
		/// </summary>
		private int m_AllRecordCount = 0;

		/// <summary>
		/// Set through SetIsStoringData; together with analysis mode it decides whether values can
		/// be captured.
		/// </summary>
		private bool m_IsStoringData = false;


		/// <summary>
		/// Extra width taken off before the rest is split among the signal columns.
		/// </summary>
		private const int IntervalWidth = 7;

		/// <summary>
		/// The index and time columns sit at positions 0 and 1 and keep their width; export skips
		/// the same two positions.
		/// </summary>
		private const int FixedColumnCount = 2;

		private TimerHelper m_TimerHelper;

		#endregion



		public BottomTable()
		{
			// InitializeComponent must run first, because AddEvent and the setup below reference
			// the XAML elements.
			InitializeComponent();
			AddEvent();

			//计时器
			m_TimerHelper = new TimerHelper(m_TimeLabel);
			
			//缓冲区，用来存放一些记录
			//最多保存一页数据
			//当查看最后一页时，可以更快的速度呈现数据
			m_BufferRecord = new List<WpfRecord>();
			m_Records = new ObservableCollection<WpfRecord>();
			m_DataGrid.ItemsSource = m_Records;
			// Starts with zero records, so the page view shows an empty table until data is
			// loaded.
			m_PageSelectView.SetTotalCount(0, false);
			this.SizeChanged += BottomTable_SizeChanged;
			m_PageSelectView.PageIndexChanged += m_PageSelectView_PageIndexChanged;
		}

		/// <summary>
		/// Shares the width left after the fixed columns evenly as each signal column's MinWidth.
		/// Example: width 900 with index 60 and time 140 leaves 900 − 60 − 140 − 7 = 693, so three
		/// signal columns get 231 each. With eight columns the share is 86.6, below 100, so the
		/// method returns and the old minimums stay.
		/// </summary>
		void BottomTable_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			double allWidth = this.ActualWidth - indexColumn.Width.Value
				- timeColumn.Width.Value
				- IntervalWidth;
			if (allWidth <= 0)
			{
				return;
			}
			var columns = m_DataGrid.Columns;
			if (columns == null || columns.Count <= FixedColumnCount)
			{
				return;
			}
			double minWidth = allWidth / (columns.Count - FixedColumnCount);
			if (minWidth < ColumnMinWidth)
			{
				return;
			}
			//index 和 time 列设置为固定值
			//不随表格大小变化而变化
			for (int i = FixedColumnCount; i < columns.Count; i++)
			{
				var columnWidget = columns[i];
				columnWidget.MinWidth = minWidth;
			}
		}



		#region OtherInterface
		/// <summary>
		/// 设置参数
		/// </summary>
		/// <param name="staticGlobal"></param>
		public void SetParam(TrialGlobal staticGlobal)
		{
			m_StaticGlobal = staticGlobal;
		}

		public void StopTimer()
		{
			m_TimerHelper.Stop();
		}
		#endregion



		#region Event
		/// <summary>
		/// Pairs with RemoveEvent; removing a freshly created delegate works because delegates
		/// compare equal by target and method.
		/// </summary>
		private void AddEvent()
		{
			btnStartTimer.Click += btnStartTimer_Click;
			btnGetValue.Click +=new RoutedEventHandler(btnGetValue_Click);
			btnDeleteAll.Click += new RoutedEventHandler(btnDeleteAll_Click);
			btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
			btnSaveAs.Click += new RoutedEventHandler(btnSaveAs_Click);
			m_DataGrid.SelectionChanged += m_DataGrid_SelectionChanged;
		}

		private void RemoveEvent()
		{
			btnStartTimer.Click -= btnStartTimer_Click;
			btnGetValue.Click -= new RoutedEventHandler(btnGetValue_Click);
			btnDeleteAll.Click -= new RoutedEventHandler(btnDeleteAll_Click);
			btnDelete.Click -= new RoutedEventHandler(btnDelete_Click);
			btnSaveAs.Click -= new RoutedEventHandler(btnSaveAs_Click);
			m_DataGrid.SelectionChanged -= m_DataGrid_SelectionChanged;
		}

		/// <summary>
		/// Also called directly with null arguments after a capture. It re-evaluates the capture
		/// button and then starts or stops the timer according to the toggle.
		/// </summary>
		void btnStartTimer_Click(object sender, RoutedEventArgs e)
		{
			SetGetValueButtonEnable();
			bool isStart = (bool)btnStartTimer.IsChecked;
			if (isStart)
			{
				m_TimerHelper.Start();
			}
			else
			{
				m_TimerHelper.Stop();
			}
		}

		/// <summary>
		/// 数据表选中行改变，需要恢复时间点
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void m_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SetGetValueButtonEnable();
		}
		
		/// <summary>
		/// The capture button is enabled only while the toggle is checked. Flipping the toggle here
		/// unchecks it, and the direct call then stops the timer and disables capture until the
		/// timer is started again.
		/// </summary>
		void btnGetValue_Click(object sender, RoutedEventArgs e)
		{
			//采集一个数据之前先处理一个时间点
			m_StaticGlobal.GetStableTimeGroup().AddTimeData(m_TimerHelper.TickCount);
			//获取数据
			m_StaticGlobal.RefreshData();
			// Stamps the record with the wall-clock time of capture; the timer tick was already
			// handed to the store's time group.
			GetValueFunc(DateTime.Now);
			//取消选择点击一次之后需要取消掉
			btnStartTimer.IsChecked = !btnStartTimer.IsChecked;
			btnStartTimer_Click(null, null);
		}


		/// <summary>
		/// Builds a record from the store's current position and the values of the signals chosen
		/// for this table, then appends or inserts it.
		/// </summary>
		private void GetValueFunc(DateTime dateTime)
		{
			//采集一个数据
			WpfRecord wpfRecord = new WpfRecord();
			wpfRecord.m_Pos = m_StaticGlobal.GetCurrentPos();
			wpfRecord.InitValues(m_StaticGlobal.GetValues(m_StaticGlobal.GetTrialParam().GetBottomTableSignal()));
			wpfRecord.SetGetValueTime(dateTime);
			//添加到记录集中
			AddNewRecordToRecords(wpfRecord);
		}

		private void ScrollIntoView(WpfRecord wpfRecord)
		{
			//数据表滚动到对应的位置
			m_DataGrid.ScrollIntoView(wpfRecord);
		}

		/// <summary>
		/// Resets the local count and buffer, has the store delete everything, then tells the page
		/// view there are no records.
		/// </summary>
		void btnDeleteAll_Click(object sender, RoutedEventArgs e)
		{
			ClearRecords();
			m_StaticGlobal.DeleteAllRecords();
			m_PageSelectView.SetTotalCount(0, false);
		}

		/// <summary>
		/// 删除指定记录
		/// </summary>
		private void btnDelete_Click(object sender, RoutedEventArgs e)
		{
			//删除集合中的数据
			//获取选中的记录，删除
			List<WpfRecord> lstWpfRecord = GetSelectRecords();
			// Nothing selected means nothing to delete.
			if (lstWpfRecord == null || lstWpfRecord.Count == 0)
			{
				return;
			}

			// The store identifies records by AbsoluteTimeBinary. The count drops by one per
			// selected row and never goes below zero.
			List<long> lstDataTime = new List<long>();
			foreach (WpfRecord item in lstWpfRecord)
			{
				m_AllRecordCount--;
				if (m_AllRecordCount < 0)
				{
					m_AllRecordCount = 0;
				}
				lstDataTime.Add(item.AbsoluteTimeBinary);
			}
			m_StaticGlobal.DeleteRecords(lstDataTime);

			//重新加载最后一页
			m_BufferRecord.Clear();
			// The last page may have shifted after deletion, so the buffer is refilled from the
			// store's last page, computed from the reduced count.
			List<string> lstData = m_StaticGlobal.ReadRecord(PageSelectView.GetPageCount(m_AllRecordCount) - 1);
			for (int i = 0; i < lstData.Count; i++)
			{
				WpfRecord wReocrd = new WpfRecord();
				wReocrd.LoadLayOut(lstData[i]);
				m_BufferRecord.Add(wReocrd);
			}
			m_PageSelectView.SetTotalCount(m_AllRecordCount, true);
		}

		/// <summary>
		/// 另存为
		/// </summary>
		private void btnSaveAs_Click(object sender, RoutedEventArgs e)
		{
			// Only the page on display is checked here; the export itself reads from the store
			// using the total count.
			if (m_Records == null || m_Records.Count == 0)
			{
				WpfUtil.WinMsgBox(30314, DHMsgBoxIcon.Warn);
				return;
			}

			string fileName = "";
			// The callback hands back the chosen path; if none comes back, fileName stays empty
			// and nothing is written.
			WpfUtil.SaveFile(3286, ValteRio.Desktop, (string strFile) =>
				{
					fileName = strFile;
				}, 4066, false);
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			#region 数据保存
			TrialParam trialParam = m_StaticGlobal.GetTrialParam();
			FileHelper fileHelper = new FileHelper();
			// Writes the exported chunks along with the trial's descriptive fields; on success the
			// user may choose to open the saved document.
			bool issuccess = fileHelper.SaveWordFile(
				fileName,
				GetExportData(),
				trialParam.ExperimentName,
				trialParam.ExperimentNumber,
				trialParam.ExperimentTime,
				trialParam.OperatePerson,
				trialParam.CheckPerson,
				trialParam.UserDeputy);

			if (issuccess)
			{//保存成功
				if (DHMsgBox.Show(
				   (int)(CommonResID._RID_3711), DHMsgBoxIcon.Info))
				{
					//显示文档
					Process.Start(fileName);
				}
			}
			else
			{
				DHMsgBox.Show((int)(CommonResID._RID_19411), DHMsgBoxIcon.Error);
			}
			#endregion
		}

		#endregion

		#region Helper
		/// <summary>
		/// Splits up to 2000 records into chunks of at most 12. Example: 30 records give 30 / 12 =
		/// 2 full chunks, starting at 0 and 12, plus a chunk of 30 % 12 = 6 starting at 24. 2000
		/// records give 166 full chunks and a final chunk of 8.
		/// </summary>
		private List<List<List<string>>> GetExportData()
		{
			List<List<List<string>>> doubleStringCinema = new List<List<List<string>>>();
			//实际记录数
			int recordsToExportCount = m_AllRecordCount;
			//导出记录数有限制，超过2000条只导出2000条
			if (recordsToExportCount > 2000)
			{
				recordsToExportCount = 2000;
			}

			//导出数据部分用Excel函数处理，用数组的方式处理一次不能超过12个，超过12个时，需要将数据分段处理
			int onceSaveToWordCount = 12;

			int recordCountDealTotal = recordsToExportCount / onceSaveToWordCount;//可处理的总数据
			for (int i = 0; i < recordCountDealTotal; i++)
			{
				doubleStringCinema.Add(GetExportData(i * onceSaveToWordCount, onceSaveToWordCount));
			}
			//剩下处理的数据个数
			int lastDataCount = recordsToExportCount % onceSaveToWordCount;
			//如果不能全部处理完，则剩下的数据单独处理

			if (lastDataCount != 0)
			{
				doubleStringCinema.Add(GetExportData(recordCountDealTotal * onceSaveToWordCount, lastDataCount));
			}

			return doubleStringCinema;
		}

		/// <summary>
		/// Each chunk starts with its own header row of signal column titles, then one row per
		/// record read from startIndex. Index is set on the records, but only Values go into the
		/// rows. Records with no values are skipped, so a chunk can hold fewer than count rows.
		/// </summary>
		private List<List<string>> GetExportData(int startIndex, int count)
		{
			List<List<string>> GetStringCinema = new List<List<string>>();
			//表头
			List<string> headers = new List<string>();
			for (int i = 0; i < m_DataGrid.Columns.Count; i++)
			{
				if (i == 0 || i == 1)
				{
					continue;
				}
				DataGridColumn column = m_DataGrid.Columns[i];
				headers.Add(column.Header.ToString());
			}
			GetStringCinema.Add(headers);
			
			//数据
			List<string> lstrecord = m_StaticGlobal.ReadRecord(startIndex, count);
			
			List<WpfRecord> records = new List<WpfRecord>();
			for (int i = 0; i < lstrecord.Count; i++)
			{
				string strwpfrecord = lstrecord[i];
				WpfRecord wpfRecord = new WpfRecord();
				wpfRecord.LoadLayOut(strwpfrecord);
				wpfRecord.Index = startIndex + i + 1;
				records.Add(wpfRecord);
			}
			lstrecord.Clear();

			for (int i = 0; i < records.Count; i++)
			{
				WpfRecord wpfRecord = records[i];
				string[] singleData = wpfRecord.Values;
				if (singleData != null && singleData.Length != 0)
				{
					List<string> singleList = new List<string>();
					for (int j = 0; j < singleData.Length; j++)
					{
						singleList.Add(singleData[j].ToString());
					}
					GetStringCinema.Add(singleList);
				}
			}

			return GetStringCinema;
		}

		/// <summary>
		/// 获取DataGrid中的选中的行
		/// </summary>
		/// <returns></returns>
		private List<WpfRecord> GetSelectRecords()
		{
			List<WpfRecord> lstWpfRecord = new List<WpfRecord>();
			// The foreach casts every selected item to WpfRecord.
			foreach (WpfRecord record in m_DataGrid.SelectedItems)
			{
				lstWpfRecord.Add(record);
			}
			return lstWpfRecord;
		}

		#endregion

		#region Init
		/// <summary>
		/// 初始化底部表格
		/// </summary>
		/// <param name="lstSignal">信号集合</param>
		/// <param name="experimentName">实验名，用于展示</param>
		public void InitUI(List<Signal> lstSignal, string experimentName)
		{
			// Resets the columns, buffer, count and page view before building the new signal
			// columns.
			ClearColumns();
			ClearRecords();
			m_PageSelectView.SetTotalCount(0, false);

			//设置实验名
			SetExperimentName(experimentName);
			//添加信号对应
			if (lstSignal == null || lstSignal.Count == 0)
			{
				return;
			}
			// Adding columns does not resize the control, so the width split is rerun by hand
			// after this loop.
			for (int i = 0; i < lstSignal.Count; i++)
			{
				string header = lstSignal[i].GetName();
				string unit = lstSignal[i].GetUnit();
				if (!string.IsNullOrEmpty(unit))
				{
					header += "(" + unit + ")";
				}
				// Column i binds one-time to Values[i]. A signal named Force with unit N gets the
				// header Force(N); with an empty unit, no parentheses are added.
				DataGridTextColumn columnNew = CreateTextColumn("Values[" + i + "]", header, true, BindingMode.OneTime);
				m_DataGrid.Columns.Add(columnNew);
			}
			//手动调用调节大小的方法
			BottomTable_SizeChanged(null,null);
		}

		public void SetExperimentName(string experimemtName)
		{
			tbExperimentName.Text = experimemtName;
		}

		/// <summary>
		/// 清空column
		/// </summary>
		private void ClearColumns()
		{
			// Columns are collected first and removed afterwards, since removing from Columns
			// inside its own foreach would throw.
			List<DataGridColumn> needRemoveColumns = new List<DataGridColumn>();
			//除了时间列和索引列
			foreach (DataGridColumn column in m_DataGrid.Columns)
			{
				if (column != indexColumn && column != timeColumn)
				{
					needRemoveColumns.Add(column);
				}
			}
			needRemoveColumns.ForEach(F =>
			{
				m_DataGrid.Columns.Remove(F);
			});
		}

		/// <summary>
		/// 创建一个DataGridColumn
		/// </summary>
		/// <param name="propertyPath"></param>
		/// <param name="header"></param>
		/// <returns></returns>
		private DataGridTextColumn CreateTextColumn(string propertyPath, string header, bool isReadOnly, BindingMode bindingMode)
		{
			Binding bindingTest = new Binding(propertyPath);
			bindingTest.Mode = bindingMode;
			DataGridTextColumn columnNew = new DataGridTextColumn()
			{
				Header = header,
				IsReadOnly = isReadOnly,
				Binding = bindingTest,
				MinWidth = ColumnMinWidth
			};
			return columnNew;
		}
		#endregion

		#region member interface
		/// <summary>
		/// 设置底部表格存储数据的状态
		/// 需要处理是否可以获取数据
		/// </summary>
		/// <param name="isStoring"></param>
		public void SetIsStoringData(bool isStoring)
		{
			// The timer toggle follows the same rule as capture.
			m_IsStoringData = isStoring;
			btnStartTimer.IsEnabled = IsCanGetValue();
			SetGetValueButtonEnable();
		}

		/// <summary>
		/// Capture is enabled only when values can be taken, at most one row is selected and the
		/// timer toggle is checked. The ternary applies after ||, so either failing condition gives
		/// false.
		/// </summary>
		private void SetGetValueButtonEnable()
		{
			bool isCanGetValue = IsCanGetValue();
			int selectRecordCount = GetSelectRecords().Count();
			bool isStart = (bool)btnStartTimer.IsChecked;
			btnGetValue.IsEnabled = !isCanGetValue
				|| selectRecordCount > 1
				? false : isStart;
		}


		/// <summary>
		/// False until SetParam has supplied the store; after that, true in analysis mode or while
		/// data is being stored.
		/// </summary>
		private bool IsCanGetValue()
		{
			bool isCanGetValue = false;
			if (m_StaticGlobal != null)
			{
				if (m_StaticGlobal.m_IsAnalysis)
				{
					isCanGetValue = true;
				}
				else if (m_IsStoringData)
				{
					isCanGetValue = true;
				}
			}

			return isCanGetValue;
		}

		/// <summary>
		/// Leaves m_Records as it is; the grid content changes only through page changes.
		/// </summary>
		private void ClearRecords()
		{
			m_BufferRecord.Clear();
			m_AllRecordCount = 0;
		}

		/// <summary>
		/// 处理事件
		/// </summary>
		public void Dispose()
		{
			// Undoes AddEvent, releases the timer and drops the size handler.
			RemoveEvent();
			m_TimerHelper.Dispose();
			this.SizeChanged -= BottomTable_SizeChanged;
		}

		/// <summary>
		/// 加载uiLayOut
		/// </summary>
		/// <param name="lstRecord"></param>
		/// <param name="lstSignal"></param>
		/// <param name="allRecordCount"></param>
		/// <param name="experimentName"></param>
		public void LoadLayOut(List<string> lstRecord, List<Signal> lstSignal, int allRecordCount, string experimentName)
		{
			//初始化表格
			InitUI(lstSignal, experimentName);
			//加载数据
			if (lstRecord == null || lstRecord.Count == 0)
			{
				return;
			}
			// lstRecord fills only the buffer; the total comes from allRecordCount because the
			// store may hold more records than this list.
			for (int i = 0; i < lstRecord.Count; i++)
			{
				WpfRecord wpfRecord = new WpfRecord();
				wpfRecord.LoadLayOut(lstRecord[i]);
				m_BufferRecord.Add(wpfRecord);
			}
			m_AllRecordCount = allRecordCount;
			//更新页码视图
			m_PageSelectView.SetTotalCount(allRecordCount, false);
		}
		#endregion

		/// <summary>
		/// With nothing selected, the record is appended. If the buffer already holds MaxRowCount
		/// records, it is cleared first, so the new record starts a fresh last page. With a
		/// selection, the record is inserted relative to the first selected row, which can reorder
		/// stored data, so the buffer is rebuilt from the store's last page. SetTotalCount receives
		/// true only after an insertion.
		/// </summary>
		private void AddNewRecordToRecords(WpfRecord wpfRecord)
		{
			bool isAddInTail = false;//是否是需要添加到尾部
			List<WpfRecord> lstRecord = GetSelectRecords();
			if (lstRecord.Count == 0)
			{
				//没有选中任何行，添加到尾部
				m_StaticGlobal.AddRecord(wpfRecord, false, 0);
				//保存 MaxRowCount 行数据，避免出现频繁读取文件IO操作
				if (m_BufferRecord.Count >= TrialGlobal.MaxRowCount)
				{
					m_BufferRecord.Clear();
				}
				m_BufferRecord.Add(wpfRecord);
				isAddInTail = false;
			}
			else
			{
				//有选中行，需要插入
				WpfRecord selectItem = lstRecord[0];//只处理第一个选中项的数据
				m_StaticGlobal.AddRecord(wpfRecord, true, selectItem.AbsoluteTimeBinary);

				//处理缓存和当前页数据
				//由于处理可能会打乱原先的数据的顺序，原先保存的数据可能不再适用需要清空
				m_BufferRecord.Clear();
				//如果插入的数据是在当前选中页，则需要更新当前显示
				//重新缓存下当前页的数据
				List<string> lstRecordAdd = m_StaticGlobal.ReadRecord(PageSelectView.GetPageCount(m_AllRecordCount + 1) - 1);
				for (int i = 0; i < lstRecordAdd.Count; i++)
				{
					WpfRecord recordTemp = new WpfRecord();
					recordTemp.LoadLayOut(lstRecordAdd[i]);
					m_BufferRecord.Add(recordTemp);
				}

				//记录是插入到表格中的某些行
				isAddInTail = true;
			}
			//处理记录总数条数
			m_AllRecordCount++;
			m_PageSelectView.SetTotalCount(m_AllRecordCount, isAddInTail);
			// The grid can scroll to the record only if it is on the page currently shown.
			ScrollIntoView(wpfRecord);
		}

		/// <summary>
		/// 数据索引变化事件
		/// 需要处理
		/// </summary>
		/// <param name="pageIndex"></param>
		void m_PageSelectView_PageIndexChanged(int pageIndex)
		{
			m_Records.Clear();
			// Position of the page's first record; rows are numbered from index + 1. Example: with
			// MaxRowCount 100, 250 records and page 2, index is 200. The last page takes the
			// newest 50 buffered records, capped at the buffer size, and numbers them 201 to 250.
			int index = pageIndex * TrialGlobal.MaxRowCount;

			int tempCount;
			int startIndex;
			if (m_PageSelectView.IsCurrentLastPage)
			{//最后一页，则从缓冲区取数据
				tempCount = m_AllRecordCount - index;
				if (tempCount > m_BufferRecord.Count)
				{
					tempCount = m_BufferRecord.Count;
				}
				startIndex = m_BufferRecord.Count - tempCount;
				for (int i = startIndex; i < m_BufferRecord.Count; i++)
				{
					m_Records.Add(m_BufferRecord[i]);
				}
			}
			else
			{//其它页数,重新读取文件
				List<string> lstData = m_StaticGlobal.ReadRecord(pageIndex);
				for (int i = 0; i < lstData.Count; i++)
				{
					WpfRecord wReocrd = new WpfRecord();
					wReocrd.LoadLayOut(lstData[i]);
					m_Records.Add(wReocrd);
				}
			}

			//设置索引值
			for (int i = 0; i < m_Records.Count; i++)
			{
				m_Records[i].Index = index + i + 1;
			}
		}
	}
}
