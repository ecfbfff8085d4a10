/*
 * A draggable WPF dialog where the user ticks signals in a side list view. Ticking one asks the
 * group for a new algorithm and links the signal to it; unticking removes the signal from the
 * group. Either way the view is refreshed, the group updated and, when link handling is on, the
 * group is asked to create downstream algorithms. Init must run after construction: it stores its
 * inputs, fills the list with a validator and then wires the events. The chosen source's output
 * signal is tracked so that its changes recolour the colour block.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;

namespace Algorithm
{
	/// <summary>
	/// FourierWindow.xaml 的交互逻辑
	/// </summary>
	public partial class FourierWindow : Window, IDisposable, IMath
	{
		#region 成员变量
		private FourierGroup m_FourierGroup;
		private ILookupSignal m_ILookupSignal;
		private bool m_IsConsiderLink;
		#endregion

		private Signal curDesSignal;

		/// <summary>
		/// The setter moves the EventBaseChanged subscription from the old output signal to the new
		/// one, so only the current output recolours the block; assigning null just unsubscribes.
		/// </summary>
		private Signal CurDesSignal
		{
			get { return curDesSignal; }
			set
			{
				if (curDesSignal != null) curDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);

				curDesSignal = value;

				if (curDesSignal != null) curDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
			}
		}

		#region 构造函数

		public FourierWindow()
		{
			InitializeComponent();

			mathLeftView.txtUnit.Visibility = System.Windows.Visibility.Collapsed;
			mathLeftView.txtBlockUnit.Visibility = System.Windows.Visibility.Collapsed;

			MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
		}

		public void Init(Group fourierGroup, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
		{
			m_FourierGroup = fourierGroup as FourierGroup;
            m_ILookupSignal = ilookupSignal;
			m_IsConsiderLink = isConsiderLink;
			// Removing before adding means a second Init call does not attach each handler twice.
			RemoveEvent();
			InitSignal();
			GetDesSignal();
			ShowOutPut();
			AddEvent();
		}

		private void InitSignal()
		{
			SignalValidation iSignalValidation = new SignalValidation(m_FourierGroup);
			iSignalValidation.IsSiganlValid = new IsValidHandler(IsValidHandler);
			iSignalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
			mathLeftView.InitSignals(m_FourierGroup, m_ILookupSignal, iSignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
		}
		#endregion

		/// <summary>
		/// Finds the algorithm whose source is the selected list signal and takes its first output;
		/// returns null when there is no such algorithm or it has no outputs. The validator also
		/// receives this method.
		/// </summary>
		private Signal GetDesSignal()
		{
			CurDesSignal = null;

			Signal signal = mathLeftView.GetListBoxCurrentSelectSignal();

			DHAlgorithm dHAlgorithm = m_FourierGroup.FindAlgBaseSourceSignal(signal);

			if (dHAlgorithm != null && dHAlgorithm.DesSignals != null && dHAlgorithm.DesSignals.Count > 0)
				CurDesSignal = dHAlgorithm.DesSignals[0];

			return CurDesSignal;
		}

		private bool IsValidHandler(Signal signal)
		{
			bool isValid = false;

			object data = null;

			// A signal counts as valid only when its "Type" parameter is found and equals 5.
			if (signal.GetParamValue("Type", null, out data) && (int)data == 5)
				isValid = true;

			return isValid;
		}

		#region 对象间通讯
		private void AddEvent()
		{
			mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
			mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
			mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
			btnOK.Click += new RoutedEventHandler(btnOK_Click);
		}

		private void RemoveEvent()
		{
			mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
			btnOK.Click -= new RoutedEventHandler(btnOK_Click);
            mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
		}
		#endregion

		#region 内部函数
		private void ShowOutPut()
		{
			// The output signal is resolved again before Refresh so the view reflects the current
			// selection.
			GetDesSignal();
			mathLeftView.Refresh();
		}
		#endregion

		#region 事件方法
		private void mathLeftView_SignalClick(object sender, System.Windows.RoutedEventArgs e)
		{
			ShowOutPut();
		}

		private void mathLeftView_SignalUnchecked(object sender, System.Windows.RoutedEventArgs e)
		{
			// Each checkbox's Tag carries the signal its row shows.
			Signal selectSignal = (e.Source as CheckBox).Tag as Signal;
			m_FourierGroup.DelSignal(selectSignal);
			ShowOutPut();
			m_FourierGroup.UpdateGroup();
			if (m_IsConsiderLink)
				DesGroupAutoCreateAlg();
		}

		private void mathLeftView_SignalChecked(object sender, System.Windows.RoutedEventArgs e)
		{
			Signal signal = (e.Source as CheckBox).Tag as Signal;

			FourierAlgorithm fourierAlgorithm = m_FourierGroup.CreateFourierAlgorithm();

			if (fourierAlgorithm != null)
			{
				// If the group returns no algorithm, nothing is linked, but the view and group are
				// still refreshed below.
				fourierAlgorithm.LinkSignal(new Signal[] { signal });
			}

			ShowOutPut();

			m_FourierGroup.UpdateGroup();

			if (m_IsConsiderLink)
				DesGroupAutoCreateAlg();
		}

		private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
		{
			mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
		}

		private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only a press in the top 20 pixels, across the full width, starts a drag; for
			// example, a click at y = 25 is ignored.
			Rect rect = new Rect(0, 0, Width, 20);

			if (rect.Contains(e.GetPosition(this)))
			{
				DragMove();
			}
		}

		void btnClose(object sender, RoutedEventArgs e)
		{
			Close();
		}

		void btnOK_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		#endregion

		private void DesGroupAutoCreateAlg()
		{
			if (m_FourierGroup != null)
			{
				m_FourierGroup.DesGroupAutoCreateAlg();
			}
		}
		#region IMath 成员

		public void SetInputSignal(Signal sourceSignal)
		{
			mathLeftView.SetInputSignal(sourceSignal);
		}

		/// <summary>
		/// There are no group parameters to set here, which matches IsNeedSet returning false.
		/// </summary>
		public void SetGroupParam()
		{

		}

		public bool IsNeedSet()
		{
			return false;
		}

		#endregion
		#region IDisposable Members

		public void Dispose()
		{
			MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
			mathLeftView.Dispose();

			// Unsubscribes directly rather than through the setter, so CurDesSignal keeps its
			// value.
			if (CurDesSignal != null)
				CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);

			RemoveEvent();
		}

		#endregion
	}
}
