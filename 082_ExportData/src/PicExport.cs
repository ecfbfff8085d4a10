/*
 * Saves the image held by a view control to the chosen file. InitParam checks, in order, that a
 * control exists, that it allows export and that it has an image. It shows a message and stops at
 * the first check that fails, so SaveData only runs once all three have passed.
 */
using System.Windows;
using ViewControl;
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;

namespace ExportData
{
    public class PicExport : DataExport
    {
        protected override void SelectFileName()
        {
            base.SetFileName(4055);
        }
        protected override int SaveData(CommonControl baseControl)
        {
            return this.FileSaveAsBMP(baseControl);
        }

        protected override bool InitParam()
        {
            if (m_BaseControl == null)
            {
                WpfUtil.WinMsgBox(4026, DHMsgBoxIcon.Warning);
                return false;
            }
            if (!m_BaseControl.m_CanExportToWord)
            {
                WpfUtil.WinMsgBox(4042, DHMsgBoxIcon.Information);
                return false;
            }
            if (m_BaseControl.ExportImage == null)
            {
                WpfUtil.WinMsgBox(4032, DHMsgBoxIcon.Warning);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Writes the image straight to m_FileName and returns 0, the same completion code that the
        /// Excel area export returns.
        /// </summary>
        private int FileSaveAsBMP(CommonControl baseControl)
        {
            baseControl.ExportImage.Save(m_FileName);
            return 0;
        }
    }
}
