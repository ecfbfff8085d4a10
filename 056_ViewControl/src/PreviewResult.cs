/*
 * Shows DetectManage's preview records in a grid. Each record is a column and each channel is a
 * row that holds that record's total, under a frozen read-only first row. The user can drag
 * columns into a new order, delete the current column, or export the grid to an Excel file laid
 * out as shown on screen. When the form closes, the columns' display order is written back to
 * DetectManage as a new record list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObdeVio;
using MSOffice;
using FenbeVel;
using System.IO;
using System.Diagnostics;

namespace ViewControl
{
  public class PreviewResult : Form
  {
    private System.ComponentModel.IContainer components = null;
    private DataGridView dataGridValue;
    private Button buttonDel;
    private Button buttonExport;

    private DetectManage m_DetectManage;

    private List<string> m_lstChnName;
    private List<PreviewRecord> m_lstPreviewRecord;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.dataGridValue = new DataGridView();
      this.buttonDel = new Button();
      this.buttonExport = new Button();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridValue)).BeginInit();
      this.SuspendLayout();
      // 
      // dataGridValue
      // 
      this.dataGridValue.AllowUserToAddRows = false;
      this.dataGridValue.AllowUserToOrderColumns = true;
      this.dataGridValue.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                  | AnchorStyles.Left)
                  | AnchorStyles.Right)));
      this.dataGridValue.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridValue.Location = new Point(12, 12);
      this.dataGridValue.Name = "dataGridValue";
      this.dataGridValue.RowHeadersWidth = 100;
      this.dataGridValue.RowTemplate.Height = 23;
      this.dataGridValue.SelectionMode = DataGridViewSelectionMode.CellSelect;
      this.dataGridValue.Size = new Size(641, 247);
      this.dataGridValue.TabIndex = 0;
      this.dataGridValue.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(this.dataGridValue_ColumnDisplayIndexChanged);
      // 
      // buttonDel
      // 
      this.buttonDel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.buttonDel.Location = new Point(468, 290);
      this.buttonDel.Name = "buttonDel";
      this.buttonDel.Size = new Size(75, 23);
      this.buttonDel.TabIndex = 1;
      this.buttonDel.Text = "Del";
      this.buttonDel.UseVisualStyleBackColor = true;
      this.buttonDel.Click += new EventHandler(this.buttonDel_Click);
      // 
      // buttonExport
      // 
      this.buttonExport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.buttonExport.Location = new Point(577, 290);
      this.buttonExport.Name = "buttonExport";
      this.buttonExport.Size = new Size(75, 23);
      this.buttonExport.TabIndex = 2;
      this.buttonExport.Text = "ExportExcel";
      this.buttonExport.UseVisualStyleBackColor = true;
      this.buttonExport.Click += new EventHandler(this.buttonExport_Click);
      // 
      // PreviewResult
      // 
      this.AutoScaleDimensions = new SizeF(6F, 12F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(665, 325);
      this.Controls.Add(this.buttonExport);
      this.Controls.Add(this.buttonDel);
      this.Controls.Add(this.dataGridValue);
      this.Name = "PreviewResult";
      this.Text = "PreviewResult";
      ((System.ComponentModel.ISupportInitialize)(this.dataGridValue)).EndInit();
      this.ResumeLayout(false);
    }

    public PreviewResult()
    {
      InitializeComponent();

      this.dataGridValue.RowHeadersWidth = 100;

      this.Text = MultiLanguage.GetText(32779);
      this.buttonDel.Text = MultiLanguage.GetText(32789);
      this.buttonExport.Text = MultiLanguage.GetText(32790);

      // Closing the form is the only point where a reordering made by dragging columns is saved.
      this.FormClosed += new FormClosedEventHandler(PreviewResult_FormClosed);
    }

    void PreviewResult_FormClosed(object sender, FormClosedEventArgs e)
    {
      AdjustRecordOrder();
    }

    /// <summary>
    /// Call this before the form is shown. m_lstPreviewRecord shares DetectManage's list object, so
    /// deletions through DelRecord keep both in step with the grid's columns.
    /// </summary>
    public void Init(DetectManage detectManage)
    {
      this.m_DetectManage = detectManage;
      this.m_lstChnName = detectManage.GetPreviewChnName();
      this.m_lstPreviewRecord = detectManage.LstPreviewRecord;
      this.InitGrid();
    }

    /// <summary>
    /// For example, 2 records and 3 channels give 2 columns and 4 rows. Every record must hold at
    /// least as many totals as there are channel names.
    /// </summary>
    public void InitGrid()
    {
      dataGridValue.Columns.Clear();
      dataGridValue.Rows.Clear();

      int nRecordCount = m_lstPreviewRecord.Count;
      int nChnCount = m_lstChnName.Count;

      if (nRecordCount <= 0)
        return;

      dataGridValue.ColumnCount = nRecordCount;
      string[] strItems = new string[nRecordCount];
      for (int i = 0; i < nRecordCount; i++)
      {
        strItems[i] = MultiLanguage.GetText(32773);

        dataGridValue.Columns[i].HeaderCell.Value = m_lstPreviewRecord[i].m_strWorkCount + m_lstPreviewRecord[i].m_strWorkCondition;
        dataGridValue.Columns[i].SortMode = DataGridViewColumnSortMode.Programmatic;
      }
      int nRow = dataGridValue.Rows.Add(strItems);
      dataGridValue.Rows[nRow].HeaderCell.Value = MultiLanguage.GetText(32783);
      dataGridValue.Rows[nRow].Frozen = true;
      dataGridValue.Rows[nRow].ReadOnly = true;
      for (int i = 0; i < m_lstChnName.Count; i++)
      {
        strItems = new string[nRecordCount];
        for (int j = 0; j < nRecordCount; j++)
        {
            strItems[j] = m_lstPreviewRecord[j].m_strTotal[i];
        }
        
        nRow = dataGridValue.Rows.Add(strItems);
        dataGridValue.Rows[nRow].HeaderCell.Value = m_lstChnName[i];
      }
    }

    #region 事件
    /// <summary>
    /// The record is removed by the column's Index, its position in the record list. The prompt
    /// shows DisplayIndex + 1, the position the user sees. Removing the column shifts later indexes
    /// down, just as RemoveAt does in the list.
    /// </summary>
    private void buttonDel_Click(object sender, EventArgs e)
    {
      if (dataGridValue.CurrentCell == null)
      {
        return;
      }
      int colIndex = dataGridValue.CurrentCell.ColumnIndex;
      if (colIndex < 0 || colIndex >= dataGridValue.ColumnCount)
      {
        return;
      }

      DataGridViewColumn dgvColumn = dataGridValue.Columns[colIndex];

      if (DialogResult.OK == MessageBox.Show(String.Format(MultiLanguage.GetText(32793), dgvColumn.DisplayIndex + 1), MultiLanguage.GetText(32794), MessageBoxButtons.OKCancel))
      {
        m_DetectManage.DelRecord(dgvColumn.Index);
        dataGridValue.Columns.Remove(dgvColumn);
      }
    }

    /// <summary>
    /// The header row goes to sheet row 1 and the grid rows follow it. Column 1 holds the row
    /// headers, and each grid column goes to DisplayIndex + 2. For example, a column shown first is
    /// written to sheet column 2. The sheet therefore follows the on-screen order, not the creation
    /// order.
    /// </summary>
    private void buttonExport_Click(object sender, EventArgs e)
    {
      SaveFileDialog sd = new SaveFileDialog();
      sd.Filter = MultiLanguage.GetText(32791);
      sd.Title = MultiLanguage.GetText(32792);
      if (sd.ShowDialog() == DialogResult.OK)
      {
        string fileName = Utility.CheckFilePath(sd.FilterIndex, sd.Filter, sd.FileName);
        try
        {
          {
            if (File.Exists(fileName))
            {
              File.Delete(fileName);
            }
            MSExcel.Create(false);
            string strValue = "";
            //创建表头
            int row = 1;
            for (int i = 0; i < dataGridValue.ColumnCount; i++)
            {
              strValue = dataGridValue.Columns[i].HeaderText;
              MSOffice.MSExcel.SetCellValue(row, dataGridValue.Columns[i].DisplayIndex + 2, strValue);
            }
            row++;
            //创建记录值
            for (int rowIndex = 0; rowIndex < dataGridValue.RowCount; rowIndex++)
            {
              strValue = dataGridValue.Rows[rowIndex].HeaderCell.Value.ToString();
              MSOffice.MSExcel.SetCellValue(row, 1, strValue);
              for (int colIndex = 0; colIndex < dataGridValue.ColumnCount; colIndex++)
              {
                DataGridViewCell cell = dataGridValue.Rows[rowIndex].Cells[colIndex];
                strValue = cell.Value.ToString();
                MSOffice.MSExcel.SetCellValue(row, cell.OwningColumn.DisplayIndex+2, strValue);
              }
              row++;
            }

            //格式设置 
            MSExcel.Format();
            MSExcel.Save(fileName, false);
          }
        }
        catch (System.Exception)
        {
        }
        finally
        {
          // Excel resources are released whether or not saving succeeded.
          MSOffice.MSExcel.Dispose();
        }

        //对话框是否打开文件
        if (DHMsgBox.Show(3711, DHMsgBoxIcon.Information, null, false, 9))
        {
          //打开文件
          Process.Start(fileName);
        }
      }
    }

    private void dataGridValue_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
    {
      DataGridViewColumn dg = e.Column;
    }
    #endregion

    /// <summary>
    /// Places the record of column i at the column's display position. For example, with display
    /// indexes [2,0,1] the new list is [r1,r2,r0]. This relies on each column's Index still
    /// matching its record's position. The new list replaces DetectManage's list, so this form no
    /// longer shares it.
    /// </summary>
    private void AdjustRecordOrder()
    {
      PreviewRecord[] record = new PreviewRecord[dataGridValue.ColumnCount];
      for (int i = 0; i < dataGridValue.ColumnCount; i++)
      {
        DataGridViewColumn dg = dataGridValue.Columns[i];
        record[dg.DisplayIndex] = m_lstPreviewRecord[i];
      }

      m_DetectManage.LstPreviewRecord = record.ToList();
    }
  }
}
