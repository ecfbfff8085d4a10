/*
 * Hosts the Weapon view's MainPanel as its content and owns the WeaponModel that the panel and the
 * WeaponChat share. Init copies the preview time area, fills the model's signal list from the
 * active run, and passes the model to both the chat and the panel. Later time-area changes and
 * active-run changes update that same model. In analysis mode it listens to the project's
 * active-run change, and on close it unsubscribes before disposing the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Display;
using System.Windows.Controls;

using System.Windows.Forms;
using Algorithm;
using Common;

namespace ViewControl
{
    public class WeaponControl : WpfControl
    {
        public WeaponModel m_WeaponModel;
        public MainPanel MainPanel;
        public WeaponControl()
        {
            m_WeaponModel = new WeaponModel();
            Content = MainPanel = new MainPanel();
        }

        #region ViewPlugin功能扩展

        public void Init(WeaponView view, PreviewInfo info)
        {

            m_WeaponModel.m_DataViewStartTime = info.StartTime;
            m_WeaponModel.m_DataViewEndTime = info.EndTime;

            Chat c = GetChat();
            m_WeaponModel.m_lstSignal = GetAllSignal();

            if (c is WeaponChat)
            {
                (c as WeaponChat).m_WeaponModel = m_WeaponModel;
            }

            MainPanel.SetParam(m_WeaponModel, m_MainController, m_MainController.GetIProject());
        }

        public override void InitControl(bool bLoadLayOut)
        {
            base.InitControl(bLoadLayOut);
            if (m_IsAnalysis)
            {
                this.m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
            }
        }

        public override void CloseChat()
        {
            if (this.m_Project != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added in InitControl; it is a no-op if none was added.
                this.m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
            }
            base.CloseChat();
            MainPanel.Dispose();
        }

        private void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            m_WeaponModel.m_lstSignal = GetAllSignal();
            MainPanel.Init();
        }

        public override void SetTimeArea(PreviewInfo info)
        {
            base.SetTimeArea(info);
            // Rounded to 6 decimals here, so 1.23456789 becomes 1.234568, while Init copies the
            // times unrounded.
            m_WeaponModel.m_DataViewStartTime = Math.Round(info.StartTime, 6);
            m_WeaponModel.m_DataViewEndTime = Math.Round(info.EndTime, 6);
        }

        private List<Signal> GetAllSignal()
        {
            List<Algorithm.Signal> lstS = new List<Algorithm.Signal>();
            if (m_Project == null || m_Project.GetActiveIRun() == null)
            {
                // No project or no active run yields an empty list rather than null.
                return lstS;
            }
            List<int> lstRtti = new List<int>() {
                1,
                9
            };
            
            m_Project.GetActiveIRun().FindSignal(lstRtti, ref lstS, true, false);
            return lstS;
        }
        #endregion
    }
}
