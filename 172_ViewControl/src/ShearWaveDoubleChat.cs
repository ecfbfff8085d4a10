/*
 * Supplies the chart object for the ShearWaveDouble view. Drawing clears the surface to the
 * style's panel colour, one query hands out the model, and after a recalculation ends the parent
 * control resets its parameters if the model is flagged for recalculation. Init must run once
 * m_Parent is a ShearWaveDoubleControl, because it casts the parent and caches its MainPanel.
 * Layout and Word overrides and RefreshChat do nothing, and every mouse and key handler returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using Display;

namespace ViewControl
{
	class ShearWaveDoubleChat : Chat
	{
		/// <summary>
		/// Cached panel of the parent control; set only by Init, so it stays null until Init has
		/// run.
		/// </summary>
		private MainPanel mp;
		/// <summary>
		/// Assigned from outside this class; Query and EndReCal read it with no null check, so it
		/// must be set before either is called.
		/// </summary>
		public ShearWaveDoubleModel m_ShearWaveDoubleModel;

		public override void DrawAllLine(Graphics graph)
		{
			// Painting is limited to filling the surface with the current style's panel colour.
			graph.Clear(m_CurrentStyle.ClrChartPanel);
		}

		public override bool ReceiveOperateID(Command cmd)
		{
			bool handled = false;
			int nOperateID = cmd.m_OperateID;
				
			// handled is never set, so every command is reported as not handled.
			return handled;
		}

		public void Init()
		{
			// If m_Parent is not a ShearWaveDoubleControl the cast yields null and reading
			// MainPanel throws NullReferenceException.
			mp = (m_Parent as ShearWaveDoubleControl).MainPanel;
		}

		public override void SyncReceiveOperateID(Command cmd)
		{
		}

		public override bool Query(QueryCommand cmd)
		{
			bool handled = false;
			int nOperateID = cmd.m_OperateID;

			// Only operate ID 84 is answered, by placing the model in m_wParam; the return value
			// stays false even then.
			if (nOperateID == 84)
			{
				cmd.m_wParam = m_ShearWaveDoubleModel;
			}
			return handled;
		}

		public override void CloseChat()
		{
			base.CloseChat();
		}
		
		public override void EndReCal(List<string> ListRunNumber)
		{
			// Base handling runs first; ResetParam on the parent follows only when the model's
			// m_bRecal flag is true.
			base.EndReCal(ListRunNumber);

			if (m_ShearWaveDoubleModel.m_bRecal)
			{
				(m_Parent as ShearWaveDoubleControl).ResetParam();
			}
		}

		public override void SaveLayOut(System.Xml.XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
		{
			
		}
		
		public override void LoadLayOut(System.Xml.XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
		{
		
		}

		public override void RefreshChat()
		{

		}
		
		public override void ReSetStyleParam()
		{
            base.ReSetStyleParam();
		}
		/// <summary>
		/// word保存数据
		/// </summary>
		/// <param name="strPath"></param>
		/// <returns></returns>
		public override bool SaveWordData(string strPath)
		{
			return false;
		}
		/// <summary>
		/// word加载数据
		/// </summary>
		/// <param name="strPath"></param>
		/// <returns></returns>
		public override bool LoadWordData(string strPath)
		{
			return false;
		}

		public override bool LButtonDown(Point point, IntPtr pWnd)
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
		public override bool LButtonDblClk(Point point, IntPtr pWnd)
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

		public override bool LButtonUp(Point point, IntPtr pWnd)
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
	}
}
