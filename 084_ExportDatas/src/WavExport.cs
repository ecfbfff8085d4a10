/*
 * Exports the selected data as WAV files into a folder the user chooses. SelectFileName settles
 * the target: a folder from CreateExportDir or a folder browser, a subfolder named in a dialog and
 * created if absent, a timestamp, and an extension cut from localized format text. An empty
 * m_FileName marks a cancelled choice. SaveData hands this whole export object to a new WavSave.
 */
using System;
using ExportDatas.Source.DataExport;

namespace ExportDatas
{
    class WavExport : DataExport
    {
        protected override int SaveData()
        {
            return SaveAsWav();
        }

        protected int SaveAsWav()
        {
            WavSave excel = CreateSaveExcel();
            return excel.Save(this);
        }

        protected WavSave CreateSaveExcel()
        {
            WavSave excel = new WavSave();
            return excel;
        }

        protected override void SelectFileName()
        {
            // The chosen folder is stored in CreateExportDir, so later exports reuse it without
            // the browser.
            if (string.IsNullOrEmpty(m_ExportParam.CreateExportDir))
            {
                m_FileName = FenbeVel.WpfUtil.FolderBrowser(ObdeVio.eLanguageID.DATAEXPORT_PATH, "");
                m_ExportParam.CreateExportDir = m_FileName;
            }
            else
            {
                m_FileName = m_ExportParam.CreateExportDir;
            }

            var dlg = new FenbeVel.DHFileName(ObdeVio.eLanguageID.EXPORTWAVFORMAT)
            {
                Owner = System.Windows.Application.Current.MainWindow,
                Title = ObdeVio.MultiLanguage.GetText(ObdeVio.eLanguageID.EXPORTWAV_PROPERTY)
            };
            dlg.LabelName = ObdeVio.MultiLanguage.GetText(ObdeVio.eLanguageID.EXPORTWAV_NAME);

            dlg.ShowDialog();
            // Cancelling the dialog, or having no folder, clears m_FileName.
            if (dlg.ReturnResult && !string.IsNullOrEmpty(m_FileName))
            {
                m_FileName = System.IO.Path.Combine(m_FileName, dlg.ContentName);
                if (!System.IO.Directory.Exists(m_FileName))
                {
                    System.IO.Directory.CreateDirectory(m_FileName);
                }
            }
            else
            {
                m_FileName = "";
            }

            m_FileDT = DateTime.Now.ToString("yyyyMMddHHmmss");

            // The extension is the text from the last '.' with any ')' removed, so "Name (*.ext)"
            // gives ".ext"; text without a '.' makes Substring throw.
            m_FileExt = ObdeVio.MultiLanguage.GetText(ObdeVio.eLanguageID.EXPORTWAVFORMAT); //后缀
            m_FileExt = m_FileExt.Substring(m_FileExt.LastIndexOf("."));
            m_FileExt = m_FileExt.Replace(")", "");
        }
    }
}
