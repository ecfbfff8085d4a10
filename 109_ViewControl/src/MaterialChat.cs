/*
 * Acts as a chart panel that draws only a cleared background and mostly holds state: the signal
 * and serial number picked by a select command, plus a trial type. ReceiveOperateID stores these
 * values, Query hands them back to callers, and SaveLayOut and LoadLayOut persist only the trial
 * type as XML. Most mouse and key handlers return false. ReSetStyleParam passes the current style
 * on to the parent's main panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Display;
using Algorithm;


namespace ViewControl
{
	class MaterialChat : Display.Chat
	{
		// Algorithm
		Algorithm.Signal	m_SelSignal;

		// 生活检测任务称编号
		string m_strRunSerialNum;

		// 试验类型
		int		_trialType;

		public override void DrawAllLine(Graphics graph)
		{
			// Only fills the panel with the style's background colour; no lines are drawn.
			graph.Clear(this.m_CurrentStyle.ClrChartPanel);
		}

		public override bool Query(Display.QueryCommand cmd)
		{
			switch (cmd.m_OperateID)
			{
				case (int)MaterialOperate.eDrawMoreUnder:
					cmd.m_wParam = true;
					break;
				// Wraps the selected signal in a one-element list and tags it with the stored
				// serial number. m_SelSignal is still unset if no select command has arrived yet.
				case (int)Command_ID.ID_VIEW_QUERY_SIGNALINFOLIST:
					QueryCommand qcmd = cmd;
					List<Algorithm.SignalInfo> infoList = new List<Algorithm.SignalInfo>();
					Algorithm.SignalInfo conSignalInfo = new Algorithm.SignalInfo(this.m_SelSignal);
					conSignalInfo.RunSerialNumber = this.m_strRunSerialNum;
					infoList.Add(conSignalInfo);
					qcmd.m_wParam = infoList;
					break;
				case Display.QUERY_ID.OPERATE_QUERY_BARTYPE:
					cmd.m_wParam = this._trialType;
					break;
				default:
					break;
			}

			// Returns true for every command, including unrecognised ones, which leave m_wParam
			// untouched.
			return true;
		}

		public override bool ReceiveOperateID(Command cmd)
		{
			switch (cmd.m_OperateID)
			{
				case (int)MaterialOperate.eEndSingleTestData:
				{
					break;
				}
				case (int)XMsgCmd.CMD_SELECT_DEL_ONE:
					// A payload that is not a Signal leaves both the signal and the serial number
					// unchanged. When it is a Signal, m_lParam must be a string or null, or the
					// cast throws.
					if (cmd.m_wParam is Signal)
					{
						this.m_SelSignal = (Signal)cmd.m_wParam;
						this.m_strRunSerialNum = (string)cmd.m_lParam;
					}
					break;
				case Display.OPERATE_ID.OPERATE_CHANGE_BARTYPE:
					// This is an unboxing cast, so m_wParam must hold a boxed int or it throws.
					this._trialType = (int)cmd.m_wParam;
					break;
			}
			return true;
		}

		public override void CloseChat()
		{
		}

		public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
		{
			// Writes <MiddleData><TrialType>n</TrialType></MiddleData> under the given node, which
			// is the shape LoadLayOut reads back.
			XmlElement doc = node.OwnerDocument.CreateElement("MiddleData");
			XmlNode trialType = doc.OwnerDocument.CreateElement("TrialType");
			trialType.InnerText = this._trialType.ToString();
			doc.AppendChild(trialType);
			node.AppendChild(doc);
		}

		public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
		{
			XmlNode middle = chatnode.SelectSingleNode("MiddleData");
			XmlNode trialtype = middle.SelectSingleNode("TrialType");
			// If parsing fails, TryParse sets _trialType to 0. A missing MiddleData or TrialType
			// element leaves middle or trialtype null, and the next member access throws.
			if (int.TryParse(trialtype.InnerText, out this._trialType))
			{
				return;
			}
		}

		public override bool SaveWordData(string strPath)
		{
			return false;
		}

		public override bool LoadWordData(string strPath)
		{
			return false;
		}

		public override bool KeyDown(Keys key, IntPtr pWnd)
		{
			return false;
		}

		public override bool KeyUp(Keys key, IntPtr pWnd)
		{
			return false;
		}

		public override bool LButtonDblClk(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool LButtonDown(Point point, IntPtr pWnd)
		{
			// Unlike the other mouse handlers, this one returns true.
			return true;
		}

		public override bool LButtonUp(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool MouseMove(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool MouseWheel(long detal, IntPtr pWnd)
		{
			return false;
		}

		public override bool RButtonDown(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool RButtonUp(Point point, IntPtr pWnd)
		{
			return false;
		}

		public override bool PrepareSample(Sample_Info sampleinfo)
		{
			return true;
		}

		public override void SyncReceiveOperateID(Command cmd)
		{
		}
		public override void ReSetStyleParam()
		{
			base.ReSetStyleParam();
			// Leaves the style unforwarded when the parent is not a MaterialControl.
			MaterialControl control = m_Parent as MaterialControl;
			if (null == control) { return; }
			control.MainPanel.ResetStyle(this.m_CurrentStyle);
		}
	}
}
