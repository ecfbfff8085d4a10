/*
 * Puts a MainPanel in a WPF-hosted view control, gives other code access to the base's project
 * through GetIProject, and, in analysis mode, builds its own context menu whose export item saves
 * MainPanel as a picture.
 */
using System;
using System.ComponentModel;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    class WaveletControl : WpfControl
    {
        public MainPanel MainControl = new MainPanel();

        public WaveletControl()
        {
            this.Content = MainControl;
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        public Algorithm.IProject GetIProject()
        {
            return m_Project;
        }

        public void RefreshTree()
        {
            this.FireSelectSignalChanged();
        }

        protected override void InitPopMenu()
        {
            base.InitPopMenu();
            // The base menu is built first; in analysis mode m_ViewPopMenu is then replaced by a
            // new strip holding only the cursor-type and export items.
            if (m_IsAnalysis)
            {
                m_ViewPopMenu = new System.Windows.Forms.ContextMenuStrip();
                m_ViewPopMenu.Opening += new CancelEventHandler(Menu_Opening);

                SetMenuForCursorType((int)MenuItemID.CursorType, "10300,10301");
                SetMenuForExport((int)MenuItemID.FileExport, "10505", ToBmp);
     
            }
        }

        void ToBmp(object sender, EventArgs e)
        {
            FenbeVel.WpfUtil.ExportToPicture(MainControl);
        }
    }
}
