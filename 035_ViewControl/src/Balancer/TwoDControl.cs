/*
 * Hosts a one-line balancer chart, created through DisplayFacade on this control's window handle.
 * The constructor builds the chart, then InitBaseControl and InitChat(Chat) configure it.
 * ChangeSelectLine adds a line for a signal and subscribes to its data changes, which refresh the
 * chart unless isFreez is set. Painting draws the chart lines into an off-screen bitmap clipped to
 * the paint region, then copies that bitmap to the screen.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Algorithm;
using ObdeVio;
using Display;
using ViewControl;

namespace Balancer
{
	public partial class TwoDControl : BaseControl
	{
		/// <summary>
		/// When true, signal_EventDataChanged returns early, so incoming data no longer redraws the
		/// chart.
		/// </summary>
		public bool isFreez;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TwoDControl()
		{
			InitializeComponent();
			m_SignalQuery = BalanceData.m_FindSignal;
			DisplayFacade displayFacade = new DisplayFacade();
			// Reading Handle forces the window handle to be created, so the chart is bound to a
			// real window from the start.
			m_Chat = displayFacade.CreateCommonChat(Handle, ClientRectangle);
			m_Chat.m_strTitle = MultiLanguage.GetText(2417);
			m_IsDesigner = false;
			InitBaseControl(BalanceData.m_dbAutoScaleCoief);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ChangeSelectLine(Signal signal)
		{
			if (m_SignalQuery == null)
			{
				return;
			}
			GetSelectSignal();
			// Only the first selected serial is sent with command 113, even when several are
			// selected.
			if (m_SelSignalSerial != null && m_SelSignalSerial.Length > 0)
			{
				SignalInfo signalInfo = new SignalInfo(null);
				signalInfo.SerialNumber = m_SelSignalSerial[0];
				ViewControl.ExtFun.SendCmd(m_Chat, 113, signalInfo, null);
			}
			LineAgent lineAgent = new LineAgent();
			if (m_Query != null)
			{
				lineAgent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
				lineAgent.m_bFreeze = m_Query.IsFreeze();
			}
			lineAgent.InitTimeSerialInfo(m_DataPreView, null, false);
			lineAgent.m_strYRunSerialNumber = "OnLineRunSerialNumber";
			lineAgent.m_YSignal = signal;
			AddLineInfo info;
			if (lineAgent.GetLineCondition(out info))
			{
				ViewControl.ExtFun.SendCmd(m_Chat, 3, info, null);
				// Removing the handler before adding it keeps one subscription when the same
				// signal is selected again, so each data change triggers one refresh.
				signal.EventDataChanged -= signal_EventDataChanged;
				signal.EventDataChanged += signal_EventDataChanged;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void signal_EventDataChanged(object sender, DataChangedEventArgs e)
		{
			if (isFreez)
			{
				return;
			}
			m_Chat.m_bRefresChat = true;
			m_Chat.RefreshChat();
			m_Chat.m_bRefresChat = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Bitmap GetCurrentBitmap()
		{
			// Painting first makes the returned bitmap match the chart's current state.
			ForcePaintBitmap();
			return ControlBitmap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitChat(Signal signal, double m_dbAutoScaleCoief)
		{
			ChangeSelectLine(signal);
			if (m_Chat == null)
			{
				return;
			}
			// Line index 0 is the only line, because InitChat(Chat) caps the chart at one line.
			Command command = new Command(111);
			command.m_wParam = SCALE_TYPE.A_COEF;
			command.m_nLineIndex = 0;
			m_Chat.ReceiveOperateID(command);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStyleParam(StyleParamter param)
		{
			if (m_Chat == null)
			{
				return;
			}
			m_Chat.SetStyleParam(param);
			m_Chat.m_bRefresChat = true;
			RefreshChat();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void BaseControl_Paint(object sender, PaintEventArgs e)
		{
			CreateBitmap();
			Graphics graphics = Graphics.FromImage(ControlBitmap);
			Graphics graphics2 = e.Graphics;
			// The bitmap drawing is clipped to the invalidated region, so only that area is
			// redrawn.
			graphics.IntersectClip(graphics2.Clip);
			if (m_Chat != null)
			{
				m_Chat.DrawAllLine(graphics);
			}
			DrawImage(graphics2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool InitBaseControl(double m_dbAutoScaleCoief)
		{
			if (m_Chat == null)
			{
				return false;
			}
			m_Chat.SetAutoScaleCoief(m_dbAutoScaleCoief);
			SetChat(m_Chat);
			InitChat(m_Chat);
			ViewControlParam param = default(ViewControlParam);
			param.ChartGuid = "85C950BE-936A-436B-A267-351613C422ED";
			param.SupportSignalType = new int[2] { 38, 39 };
			SetChartParam(param);
			SetIsAnalysis(false);
			SetProjectChat(false, null);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool InitChat(Chat chat)
		{
			if (chat == null)
			{
				return false;
			}
			chat.m_Parent = this;
			chat.m_isAnalysisChat = false;
			chat.m_bSampling = true;
			chat.m_nMaxLineCount = 1;
			// Delegate.Combine appends SetPreViewMaxMin to any handlers already set. With several
			// handlers, the caller gets only the last handler's return value.
			chat.ChatMaxMinChanged = (Func<object, ChatMaxMinEventArgs, bool>)Delegate.Combine(chat.ChatMaxMinChanged, new Func<object, ChatMaxMinEventArgs, bool>(SetPreViewMaxMin));
			chat.AnchorPointChanged += SetPreViewAnchorPoint;
			return true;
		}
	}
}
