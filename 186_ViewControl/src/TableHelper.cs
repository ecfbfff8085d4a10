/*
 * Keeps the chosen statistics table type and rank, and owns the single BaseTable control built for
 * that type. SetParam stores the controller, project, panel and preview and builds the first
 * table; until then m_Table is null and calls meant for it are skipped. Changing the type replaces
 * the table with a fresh one that gets the stored context and the current rank, then raises
 * TableTypeChanged so the host can fetch the new control through GetUserControl. SaveLayOut and
 * LoadLayOut keep the type and rank in an XML node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Controls;

using CommonControl = ViewControl.CommonControl;
using Algorithm;
using FenbeVel;
using ObdeVio;
using System.Xml;
using System.Diagnostics;

namespace ViewControl
{
    /// <summary>
    /// Values are written as integers by SaveLayOut and used as combo box indexes by StatTableView,
    /// so member order is part of the saved layout.
    /// </summary>
    public enum TableType
    {
        /// <summary>
        /// 加速度值
        /// </summary>
        AccelerationDimensionality,
        /// <summary>
        /// 加速度谱
        /// </summary>
        AccelerationSpeed,
    }

    public class TableHelper
    {
        /// <summary>
        /// *********表格类型
        /// </summary>
        protected const string XML_TABLETYPE = "TableType";

        /// <summary>
        /// *********bar数
        /// </summary>
        protected const string XML_RANK = "Rank";

        private IProject m_IProject;
        private Common.IMainController m_IMainController;

        private System.Windows.Forms.UserControl m_Panel;

        private IDataPreview m_DataPreView;

        private TableType m_TableType = TableType.AccelerationDimensionality;

        /// <summary>
        /// Default rank until SetRank or LoadLayOut changes it. It is handed to every table
        /// CreateTable builds, so it survives type changes.
        /// </summary>
        private int m_Rank = 16;

        /// <summary>
        /// Null until SetParam runs; replaced on each real type change.
        /// </summary>
        private BaseTable m_Table;

        private Action m_TableTypeChanged = null;

        /// <summary>
        /// Raised only when SetTableType switches to a different type, after the new table already
        /// exists.
        /// </summary>
        public event Action TableTypeChanged
        {
            add
            {
                m_TableTypeChanged += value;
            }
            remove
            {
                m_TableTypeChanged -= value;
            }
        }

        public TableHelper ()
        {
            this.m_TableType = TableType.AccelerationDimensionality;
        }

        public void SetParam(Common.IMainController mainController, IProject iProject, System.Windows.Forms.UserControl panel, IDataPreview dataPreView)
        {
            m_IMainController = mainController;
            m_IProject = iProject;
            this.m_Panel = panel;
            m_DataPreView = dataPreView;
            this.m_Table = CreateTable(m_TableType);
        }

        public TableType GetTableType()
        {
            return m_TableType;
        }

        public void SetTableType(TableType tableType)
        {
            // The same type keeps the current table and its data, and no event fires.
            if (this.m_TableType == tableType) { return; }

            this.m_TableType = tableType;

            this.m_Table = CreateTable(m_TableType);

            if (this.m_TableTypeChanged != null)
            {
                this.m_TableTypeChanged();
            }
        }

        public int GetRank()
        {
            return this.m_Rank;
        }

        public void SetRank(int rank)
        {
            // An unchanged rank is not pushed to the table again.
            if (this.m_Rank == rank) { return; }

            this.m_Rank = rank;

            if (this.m_Table != null)
            {
                this.m_Table.SetRank(rank);
            }
        }

        public void ChangeArea()
        {
            if (this.m_Table != null)
            {
                this.m_Table.ChangeArea();
            }
        }

        public void CalData()
        {
            if (this.m_Table != null)
            {
                this.m_Table.CalData();
            }
        }

        public void Save()
        {
            if (this.m_Table != null)
            {
                if (!this.m_Table.IsExistData())
                {
                    WpfUtil.WinMsgBox(3765, DHMsgBoxIcon.Warning);
                    return;
                }
               
                bool isSuccess = false;
                string fileName = "";
                // The callback records the chosen path and the table's own save result. If it does
                // not run, isSuccess stays false and the error box below is shown.
                WpfUtil.SaveFile(4050, ValteRio.Desktop, A => { fileName = A; isSuccess = this.m_Table.Save(A); }, 4066, false);

                if (isSuccess)
                {
                    if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question))
                    {
                        // Opens the saved file with the program the shell associates with it.
                        Process.Start(fileName);
                    }
                }
                else
                {
                    DHMsgBox.Show(19411, DHMsgBoxIcon.Error);
                }
            
            }
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            // BaseTable is returned as the WPF control to host; a different object is returned
            // after each type change.
            return this.m_Table;
        }

        public void AddController(Signal siganl, string runSerial)
        {
            if (this.m_Table == null) { return; }

            this.m_Table.AddController(siganl, runSerial);
        }

        public void RemoveController(Signal siganl)
        {
            if (this.m_Table == null) { return; }

            this.m_Table.RemoveController(siganl);
        }

        public void RemoveController(List<Signal> lstSignal)
        {
            if (this.m_Table == null) { return; }

            this.m_Table.RemoveController(lstSignal);
        }

        public void AddController(Dictionary<Signal, string> dicSignal)
        {
            if (this.m_Table == null) { return; }

            this.m_Table.AddController(dicSignal);
        }

        /// <summary>
        /// Each case builds a new, empty table. SetParam runs before SetRank, so the table gets the
        /// stored context first and then the current rank.
        /// </summary>
        private BaseTable CreateTable(TableType tableType)
        {
            BaseTable table = null;

            switch (tableType)
            {
                case TableType.AccelerationDimensionality:
                    table = new AccelerationDimensionality();
                    break;
                case TableType.AccelerationSpeed:
                    AccelerationSpeed tempTable = new AccelerationSpeed();
                    table = tempTable;
                    break;
                default:
                    break;
            }

            table.SetParam(m_IMainController, m_IProject, m_Panel, m_DataPreView);
            table.SetRank(this.m_Rank);

            return table;
        }

        public void SetStyleParam(Display.StyleParamter obj)
        {
            if (this.m_Table != null)
            {
                this.m_Table.SetStyleParam(obj);
            }
        }

        /// <summary>
        /// 重排柱宽度
        /// </summary>
        public void ResetColumnWidth()
        {
            if (this.m_Table != null)
            {
                this.m_Table.ResetColumnWidth();
            }
        }

        /// <summary>
        /// 存储
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            // The enum is written as its integer value, so AccelerationDimensionality is 0 and
            // AccelerationSpeed is 1.
            ObdeVio.ExtFun.AddChild(node, XML_TABLETYPE, (int)m_TableType);

            ObdeVio.ExtFun.AddChild(node, XML_RANK, this.m_Rank);
        }

        /// <summary>
        /// 载入
        /// </summary>
        public void LoadLayOut(XmlNode chatnode)
        {
            int tableType = 0; ObdeVio.ExtFun.GetValue(chatnode, XML_TABLETYPE, ref tableType);
            int rank = 0; ObdeVio.ExtFun.GetValue(chatnode, XML_RANK, ref rank);

            // The type is applied first because it may rebuild the table with the old rank.
            // SetRank then pushes the loaded rank onto whichever table is current.
            SetTableType((TableType)tableType);

            SetRank(rank);
        }
    }
}
