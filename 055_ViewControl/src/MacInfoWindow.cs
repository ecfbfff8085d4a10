using System;
using System.Drawing;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 设备信息窗：编辑报告编号、安装位置、设备型号和工况名称，确定后写回参数，导出报表时用
    /// </summary>
    public class MacInfoWindow : Form
    {
        AirconditionParam m_Param;
        TextBox[] m_Boxes = new TextBox[4];

        public MacInfoWindow()
        {
            string[] names = { "Report number", "Machine position", "Machine type", "Work type" };
            for (int i = 0; i < names.Length; i++)
            {
                Controls.Add(new Label { Text = names[i], Location = new Point(12, 15 + i * 30), Size = new Size(110, 20) });
                m_Boxes[i] = new TextBox { Location = new Point(125, 12 + i * 30), Size = new Size(180, 20) };
                Controls.Add(m_Boxes[i]);
            }
            Button btnOK = new Button { Text = ObdeVio.MultiLanguage.GetText(59), DialogResult = DialogResult.OK, Location = new Point(140, 135) };
            Button btnCancel = new Button { Text = ObdeVio.MultiLanguage.GetText(93), DialogResult = DialogResult.Cancel, Location = new Point(225, 135) };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 170);
        }

        public void Init(AirconditionParam param)
        {
            m_Param = param;
            m_Boxes[0].Text = param.m_strReportNumber;
            m_Boxes[1].Text = param.m_strMachinePos;
            m_Boxes[2].Text = param.m_strMachineType;
            m_Boxes[3].Text = param.m_strWorkTypeName;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            m_Param.m_strReportNumber = m_Boxes[0].Text;
            m_Param.m_strMachinePos = m_Boxes[1].Text;
            m_Param.m_strMachineType = m_Boxes[2].Text;
            m_Param.m_strWorkTypeName = m_Boxes[3].Text;
        }
    }
}
