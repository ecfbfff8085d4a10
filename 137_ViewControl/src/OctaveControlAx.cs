/*
 * Hosts an octave chart inside an ActiveX-style control and fills in the line description that
 * draws it. On load, when XmlData is not blank, the control creates a chart on its own window
 * handle and hands it to a child OctaveControl together with the XML and an optional data-file
 * path. Paint and resize then forward to that shared chart, and the save-layout menu item writes
 * the chart's layout back into XmlData. OctaveAgent builds the AddLineInfo for an octave line from
 * a source signal and a signal query.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Display;
using Algorithm;
using System.Drawing;

namespace ViewControl
{
	[Guid("4FF2B58C-FD4C-4937-B799-0A709DFE9A8A")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class OctaveControlAx : AxCtrl 
	{
        /// <summary>
        /// Stays null until load runs with non-blank XmlData, so paint and resize do nothing before
        /// then.
        /// </summary>
        Chat chat = null;
        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (chat != null)
            {
                chat.DrawAllLine(e.Graphics);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (chat != null)
            {
                // Sends command 0 with the new client rectangle, after the base resize has updated
                // it.
                ExtFun.SendCmd(chat, 0, base.ClientRectangle, null);
            }
        } 

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(XmlData))
			{
                string xmlpath = "";
                // A file path is built only in big-data mode, from AxUtil.GetPath, "DHWordData"
                // and DataFileName; otherwise an empty path is passed on.
                if(IsBigData)
                    xmlpath = System.IO.Path.Combine(AxUtil.GetPath(), "DHWordData", DataFileName);

                OctaveControl frm = new OctaveControl();

                Display.DisplayFacade facade = new Display.DisplayFacade();
                // The chart must exist before SetupForWord, which receives it and shares it with
                // this control.
                chat = facade.CreateCommonChat(this.Handle, this.ClientRectangle);
                frm.Parent = this;
                frm.SetupForWord(Width, Height, XmlData, "Octave", chat, xmlpath, IsBigData, null, 2301);
                frm.AddMenuOfSaveLayout(SaveLayout_Click);
                
			}
        }

        void SaveLayout_Click(object sender, EventArgs e)
        {
            // The third argument is true only when the control is not in big-data mode.
            XmlData = BaseControl.SaveLayout(XmlData, chat, !IsBigData);
        }

		public OctaveControlAx()
		{
        }
    }
}
namespace Display
{
    class OctaveAgent :BaseAgent
    {
        public Algorithm.Signal m_SourceSignal;
        /// <summary>
        /// Returns false when the source signal or the query is null, leaving addline freshly
        /// constructed; otherwise it fills both axis conditions and returns true.
        /// </summary>
        public override bool GetLineCondition(out AddLineInfo addline)
        {
            addline = new AddLineInfo();

            if (m_SourceSignal == null)
                return false;

            if (m_iSignalInfoQuery == null)
                return false;

            addline.origin.m_XAxisDataCondition.m_bBufferRead = m_bBufferRead;
            addline.origin.m_YAxisDataCondition.m_bBufferRead = m_bBufferRead;

            addline.origin.m_YAxisDataCondition.SignalQuery = m_iSignalInfoQuery;

            addline.origin.m_YAxisDataCondition.m_strSourceSignalSerialNumber = m_SourceSignal.GetSerialNumber();
            addline.origin.m_YAxisDataCondition.m_nSourceSignalType = m_SourceSignal.GetSignalType();
            addline.origin.m_YAxisDataCondition.m_strDetail = m_SourceSignal.GetSignalDetail();

            addline.origin.m_XAxisDataCondition.m_bFreeze = m_bFreeze;
            addline.origin.m_YAxisDataCondition.m_bFreeze = m_bFreeze;

            addline.origin.m_YAxisDataCondition.InitQueryParam(m_iSignalInfoQuery, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber());

            addline.origin.m_XAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            
            addline.condition.m_Scale.m_nXScaleType = m_nXScaleType;
            // The Y scale is always automatic; only the X scale follows the agent's setting.
            addline.condition.m_Scale.m_nYScaleType = SCALE_TYPE.SCALE_TYPE_AUTO;

            addline.condition.m_Cursor.ChangeCursorType(m_CursorType);

            addline.condition.m_YSignalType = SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE;
            addline.origin.m_YAxisDataCondition.m_nSignalType = SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE;
            addline.condition.m_YDataType = (int)LINE_DATA_TYPE.LINETYPEConnect;

            addline.origin.m_YAxisDataCondition.m_strRunSerialNumber = m_strYRunSerialNumber;
            addline.origin.m_YAxisDataCondition.m_strRunName = m_strYRunName;

            // Runs last, after every field above has been set.
            CommonDefine.InitOriginCondition(addline.origin, addline.condition, m_iSignalInfoQuery,
                SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber(),false);
            return true;
        }
    }
}
