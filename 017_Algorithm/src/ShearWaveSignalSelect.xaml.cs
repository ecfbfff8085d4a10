/*
 * Provides a control that shows one ShearWaveWpfSignal row per direction. SetParam rebuilds the
 * rows from parallel lists of signals and header ids, and subscribes to each row's
 * PropertyChanged. When a row's SelectSignal changes, the control raises SelectionChanged with the
 * rows that currently have a selection. ClearWpfSignals removes those subscriptions before
 * emptying the collection, and Dispose calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Algorithm
{
    /// <summary>
	/// 剪切波速选择信号界面。
    /// </summary>
    public partial class ShearWaveSignalSelect : UserControl
    {
		/// <summary>
		/// 剪切波速选择信号集合。
		/// </summary>
		private ObservableCollection<ShearWaveWpfSignal> WpfSignals;

        #region 构造函数

        /// <summary>
		/// 初始化剪切波速选择信号界面。
        /// </summary>
		public ShearWaveSignalSelect()
        {
            InitializeComponent();

			WpfSignals = new ObservableCollection<ShearWaveWpfSignal>();
                    
            // Binding to an ObservableCollection means the later Add and Clear calls update the
            // displayed items.
            m_SignalItemsControl.ItemsSource = WpfSignals;

        }

        #endregion

        /// <summary>
        /// 设置参数。
        /// </summary>
		/// <param name="lstSelectSignal">选择的信号集。</param>
		/// <param name="selSignals">已经选择的信号列表。</param>
		/// <param name="selHeaders">已经选择的信号的标题集。</param>
		public void SetParam(List<Signal> lstSelectSignal,  List<Signal> selSignals, List<int> selHeaders)
        {
            // Clearing happens first, so invalid input leaves the control empty rather than
            // showing stale rows.
            ClearWpfSignals();

			// Signals and headers are paired by index, so both lists must be non-empty and the
			// same length.
			if (selSignals == null || selSignals.Count == 0 ||
				selHeaders == null || selHeaders.Count == 0 ||
				selSignals.Count != selHeaders.Count)
			{
			    return;
			}

			int count = selSignals.Count;
            for (int i = 0; i < count; i++)
            {
                ShearWaveWpfSignal wpfSignal = new ShearWaveWpfSignal();
				// The direction comes from the position: the first pair gets enum value 0, the
				// second gets 1, and so on.
				wpfSignal.m_Direction = (ShearWaveDirectionEnum)i;
                wpfSignal.SelectSignal = selSignals[i];
				// The header id is turned into localized text.
				wpfSignal.Header = ObdeVio.MultiLanguage.GetText(selHeaders[i]);
                // Every row receives the same candidate list reference.
                wpfSignal.SelectSignals = lstSelectSignal;
				// ClearWpfSignals detaches this handler.
				wpfSignal.PropertyChanged += new PropertyChangedEventHandler(wpfSignal_PropertyChanged);
				WpfSignals.Add(wpfSignal);
            }
        }

		/// <summary>
		/// 单个的信号发生变更的时候的处理。
		/// </summary>
		/// <param name="sender">发送消息的对象。</param>
		/// <param name="e">事件参数。</param>
		private void wpfSignal_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			string name = e.PropertyName;
			switch (name)
			{
				// Only SelectSignal changes raise SelectionChanged; all other property names are
				// ignored.
				case "SelectSignal":
					if (SelectionChanged != null)
					{
						SelectionChanged(GetSelectSignals());
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 获取选择信号改变的事件。
		/// </summary>
		public event Action<List<ShearWaveWpfSignal>> SelectionChanged;

		/// <summary>
		/// 获取选择的信号。
		/// </summary>
		/// <returns>返回选择的信号。</returns>
		private List<ShearWaveWpfSignal> GetSelectSignals()
		{
			List<ShearWaveWpfSignal> selWpfSignals = new List<ShearWaveWpfSignal>();
			foreach (ShearWaveWpfSignal wpfSignal in WpfSignals)
			{
				// Rows with no selection are skipped, so the result keeps row order but may be
				// shorter than the row list, or empty.
				if (wpfSignal.SelectSignal == null)
				{
					continue;
				}
				selWpfSignals.Add(wpfSignal);
			}
			return selWpfSignals;
		}

        /// <summary>
        /// 清除控件显示的信号列表。
        /// </summary>
        private void ClearWpfSignals()
        {
			foreach (ShearWaveWpfSignal wpfSignal in WpfSignals)
			{
				// Unsubscribing keeps removed rows from calling back into this control.
				wpfSignal.PropertyChanged -= wpfSignal_PropertyChanged;
			}
            WpfSignals.Clear();
        }

        public void Dispose()
        {
			this.ClearWpfSignals();
        }
    }
}
