/*
 * Adapts a MainPanel showing a 3D model to the Display.Chat host: commands and queries from the
 * host become MainPanel.OpHandler calls or are answered from the view binder, and layout save and
 * load write colours, model file, test numbers and display mode to XML. Init must run before
 * members that use mp or eventsBinder, since it creates the ViewEventsBinder shared with the
 * panel. A 0.1 s DispatcherTimer refreshes the panel only while the chat is an analysis chat in
 * PinYu mode; it is paused during recalculation and stopped on close. Of the mouse and key
 * handlers, only LButtonDown reports the input as handled.
 */
using System.Linq;
using MenuItem = System.Windows.Controls.MenuItem;

namespace ViewControl
{
	/// <summary>
	/// ReceiveOperateID maps each of its five handled DisplayID commands onto one of these values.
	/// </summary>
	public enum OpId
	{
		OMA,
		LoadModel,
		EditModel,
		Animation,
		AVI,
	}

	/// <summary>
	/// Stored in the layout as its integer value, so the member order decides how saved layouts are
	/// read back.
	/// </summary>
	public enum DispalyMode
	{
		ShiYu,
		PinYu,
	}

	internal class ModelChat : Display.Chat
	{
		/// <summary>
		/// Set by the MODEL_ANIMATION command; while false, RefreshModelChart does nothing.
		/// </summary>
		private bool isAnimation;

		private DispalyMode m_DispalyMode = DispalyMode.ShiYu;

		public ModelChat()
		{
			m_Timer.Interval = System.TimeSpan.FromSeconds(0.1);
			m_Timer.Tick += m_Timer_Tick;
		}

		public DispalyMode GetDisplayMode()
		{
			return m_DispalyMode;
		}

		public void ChangeDisplayMode(DispalyMode diplayMode)
		{
			m_DispalyMode = diplayMode;
			mp.ChangeDispalyMode(diplayMode);
			CheckTimer();
		}

		private System.Windows.Threading.DispatcherTimer m_Timer = new System.Windows.Threading.DispatcherTimer();
		/// <summary>
		/// Stopping first means repeated calls never leave the timer running once either condition
		/// no longer holds.
		/// </summary>
		private void CheckTimer()
		{
			m_Timer.Stop();
			if(m_isAnalysisChat && m_DispalyMode == DispalyMode.PinYu)
			{
				m_Timer.Start();
			}
		}

		private void m_Timer_Tick(object sender, System.EventArgs e)
		{
			RefreshModelChart();
		}

		public override void DrawAllLine(System.Drawing.Graphics graph)
		{
			graph.Clear(this.m_CurrentStyle.ClrChartPanel);
		}

		/// <summary>
		/// For GetModelSignalCount, the result of GetModelSignals with true chooses the flag for
		/// the second call: if it returns any signal, true is used again, else false. Only signals
		/// with GetMeaNodeID() above 0 are counted; with node IDs 5, 0 and 7 the count is 2. Every
		/// command, handled or not, returns true.
		/// </summary>
		public override bool Query(Display.QueryCommand cmd)
		{
			switch (cmd.m_OperateID)
			{
				case DisplayID.GetMVController:
					cmd.m_wParam = eventsBinder;
					break;
				case DisplayID.GetModelSignalCount:
					var lookup = mp.GetILookupSignal();
					var editMode = ZalneBex.AlgoUtil.GetModelSignals(lookup, true).Count > 0;
					cmd.m_wParam = ZalneBex.AlgoUtil.GetModelSignals(lookup, editMode).Count(F => F.GetMeaNodeID() > 0);
					break;
			}
			return true;
		}
		private MainPanel mp;

		private JalneTec.Wpf3D.Controls.ViewEventsBinder eventsBinder;
		/// <summary>
		/// Each call builds a new binder and hands the same instance to the panel, so Query and
		/// LoadLayOut work on the binder the panel uses.
		/// </summary>
		public void Init(MainPanel mainControl)
		{
			mp = mainControl;
			eventsBinder = new JalneTec.Wpf3D.Controls.ViewEventsBinder();
			mp.EventsBinder = eventsBinder;
		}

		public override bool ReceiveOperateID(Display.Command cmd)
		{
			switch (cmd.m_OperateID)
			{
				case DisplayID.EDIT_MODEL:
					mp.OpHandler(OpId.EditModel);
					break;
				case DisplayID.OMA_MODEL:
					mp.OpHandler(OpId.OMA);
					break;
				case DisplayID.LOAD_MODEL:
					mp.OpHandler(OpId.LoadModel, cmd.m_wParam);
					break;
				case DisplayID.MODEL_ANIMATION:
					// m_wParam must be a bool here; the unboxing cast throws otherwise.
					isAnimation = (bool)cmd.m_wParam;
					mp.OpHandler(OpId.Animation, isAnimation);
					break;
				case DisplayID.SAVE_IMAGE:
					{
						// m_wParam selects the output: "AVI" forwards m_lParam to the panel,
						// "Screenshot" exports mp to a picture, and any other string is ignored.
						switch (cmd.m_wParam as string)
						{
							case "AVI":
								mp.OpHandler(OpId.AVI, cmd.m_lParam);
								break;
							case "Screenshot":
								FenbeVel.WpfUtil.ExportToPicture(mp, true, 1.0f);
								break;
						}
					}
					break;
			}
			return true;
		}

		public override void SaveLayOut(System.Xml.XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
		{
			// Colours are stored as ARGB integers, which LoadLayOut turns back with
			// Color.FromArgb.
			var nodeModelDataInfo = node.OwnerDocument.CreateElement("MiddleData");
			ObdeVio.ExtFun.AddChild(nodeModelDataInfo, "ClrChartPanel", m_CurrentStyle.ClrChartPanel.ToArgb());
			ObdeVio.ExtFun.AddChild(nodeModelDataInfo, "ClrCoord", m_CurrentStyle.ClrCoord.ToArgb());
			ObdeVio.ExtFun.AddChild(nodeModelDataInfo, "ClrYAxis", m_CurrentStyle.ClrYAxis.ToArgb());
			ObdeVio.ExtFun.AddChild(nodeModelDataInfo, "ModelFileName", mp.FileName);
			ObdeVio.ExtFun.AddChild(nodeModelDataInfo, "TestNoList", this.mp.GetTestNoList());
			node.AppendChild(nodeModelDataInfo);

			// The LineController block holds only a fixed LineSourceDataY of 0; DispalyMode is
			// written directly under node, where LoadLayOut looks for it.
			var nodeLineController = node.OwnerDocument.CreateElement("LineController");
			var nodeLineDataLayout = node.OwnerDocument.CreateElement("LayOutData");

			ObdeVio.ExtFun.AddChild(nodeLineDataLayout, "LineSourceDataY", 0);
			nodeLineController.AppendChild(nodeLineDataLayout);
			node.AppendChild(nodeLineController);
			ObdeVio.ExtFun.AddChild(node, "DispalyMode", (int)this.m_DispalyMode);
		}

		public override void LoadLayOut(System.Xml.XmlNode chatnode, Algorithm.IFindSignal findSignal = null, Algorithm.ISignalInfoQuery siQuery = null)
		{
			int nTemp = 0;
			var nodeModelDataInfo = chatnode.SelectSingleNode("MiddleData");
			ObdeVio.ExtFun.GetValue(nodeModelDataInfo, "ClrChartPanel", ref nTemp);
			m_CurrentStyle.ClrChartPanel = System.Drawing.Color.FromArgb(nTemp);
			ObdeVio.ExtFun.GetValue(nodeModelDataInfo, "ClrCoord", ref nTemp);
			m_CurrentStyle.ClrCoord = System.Drawing.Color.FromArgb(nTemp);
			ObdeVio.ExtFun.GetValue(nodeModelDataInfo, "ClrYAxis", ref nTemp);
			m_CurrentStyle.ClrYAxis = System.Drawing.Color.FromArgb(nTemp);
			float ft = 0;
			ObdeVio.ExtFun.GetValue(nodeModelDataInfo, "MaxCoordValue", ref ft);
			string modelFileName = "";
			ObdeVio.ExtFun.GetValue(nodeModelDataInfo, "ModelFileName", ref modelFileName);
			// The name is handed to the panel even when the file is missing; the mesh and its
			// test-number links are loaded only when it exists on disk.
			mp.FileName = modelFileName;
			if (!string.IsNullOrWhiteSpace(modelFileName) && System.IO.File.Exists(modelFileName))
			{
				eventsBinder.LoadMesh(modelFileName);
				var testNoList = "";
				ObdeVio.ExtFun.GetValue(nodeModelDataInfo, "TestNoList", ref testNoList);
				// TestNoList is split on commas; an empty value yields a single empty entry.
				eventsBinder.GetMesh3DController().RelationToMeasureIndexes(testNoList.Split(','));
			}
			// The mode goes through ChangeDisplayMode so the panel and the timer follow it; Word
			// output keeps the current mode.
			if (!mp.IsForWord)
			{
				int nMode = 0;
				ObdeVio.ExtFun.GetValue(chatnode, "DispalyMode", ref nMode);
				ChangeDisplayMode((DispalyMode)nMode);
			}
		}
		public override bool SaveWordData(string strPath)
		{
			mp.SaveDataForWord(strPath);
			return true;
		}
		public override bool LoadWordData(string strPath)
		{
			mp.LoadDataForWord(strPath);
			return true;
		}

		public void ShowData(bool isStart)
		{
			mp.ShowData(isStart);
		}

		/// <summary>
		/// The FFT part is refreshed every time; the model part only when RefreshModelChart's
		/// conditions allow.
		/// </summary>
		public override void RefreshChat()
		{
			mp.RefreshFFTChat();
			RefreshModelChart();
		}

		private void RefreshModelChart()
		{
			// Both the timer tick and RefreshChat pass through here, so freezing, a missing Init
			// or animation being off stops either path.
			if (m_bFreeze || mp == null || !isAnimation)
			{
				return;
			}
			mp.RefreshData();
		}

		public override void StartReCal(System.Collections.Generic.List<string> ListRunNumber)
		{
			// No tick can refresh the panel while the base recalculation and the panel's FFT
			// recalculation run; EndReCal restarts the timer only if CheckTimer's conditions still
			// hold.
			m_Timer.Stop();
			base.StartReCal(ListRunNumber);
            mp.FFTControlStartRecal(ListRunNumber);
		}

		public override void EndReCal(System.Collections.Generic.List<string> ListRunNumber)
		{
			base.EndReCal(ListRunNumber);
			CheckTimer();
		}

		public override void CloseChat()
		{
			base.CloseChat();
			// Animation is switched off for listeners and the Tick handler detached, so the timer
			// no longer reaches the panel after close.
			ObdeVio.Utility.FireAnimationEvent(false);
			m_Timer.Stop();
			m_Timer.Tick -= m_Timer_Tick;
		}

		public override bool KeyDown(System.Windows.Forms.Keys key, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool KeyUp(System.Windows.Forms.Keys key, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool LButtonDblClk(System.Drawing.Point point, System.IntPtr pWnd)
		{
			return false;
		}

		/// <summary>
		/// The only input handler returning true; every other mouse and key override returns false.
		/// </summary>
		public override bool LButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
		{
			return true;
		}

		public override bool LButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool MouseMove(System.Drawing.Point point, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool MouseWheel(long detal, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool RButtonDown(System.Drawing.Point point, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool RButtonUp(System.Drawing.Point point, System.IntPtr pWnd)
		{
			return false;
		}

		public override bool PrepareSample(Algorithm.Sample_Info sampleinfo)
		{
			return true;
		}

		public override void SyncReceiveOperateID(Display.Command cmd) { }

		public override void ReSetStyleParam()
		{
			base.ReSetStyleParam();
			if (this.mp != null)
			{
				this.mp.meshView.Background = FenbeVel.ElriTix.GetColorBrush(this.m_CurrentStyle.ClrChartPanel);
			}
		}

		public override void SetStyleParam(Display.StyleParamter param)
		{
			base.SetStyleParam(param);
			// Unlike ReSetStyleParam, this uses mp without a null check, so Init must have run
			// first.
			this.mp.meshView.Background = FenbeVel.ElriTix.GetColorBrush(this.m_CurrentStyle.ClrChartPanel);
		}
	}
}
