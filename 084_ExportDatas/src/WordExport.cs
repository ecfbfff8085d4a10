/*
 * Exports to Word. SelectFileName proposes a name through SetFileName(4054), passing the active
 * run's file name without folder or extension when IsUseRunnameAsExportName is set. InitParam
 * refuses the export unless m_BaseControl exists, allows Word output, returns a non-null GetChat()
 * and OfficeInstalled("winWord", false) succeeds; only then do the base checks run. SaveData hands
 * this exporter to a new WordSave.
 */
using System;

using FenbeVel;
using ObdeVio;

using ZaldeRia;

using ExportDatas.Source.DataExport;

namespace ExportDatas
{
    /// <summary>
    /// Word数据到出器。
    /// 完成Word数据到出功能。
    /// </summary>
    class WordExport : DataExport
    {
        public WordExport()
        {
        }

        //默认保存窗口名称
        protected override void SelectFileName()
        {
            if (m_ExportParam.IsUseRunnameAsExportName)
            {
                String path = m_Project.GetActiveIRun().GetRunPath();
                // Takes the text between the last backslash and the last dot, so a path ending in
                // \Run1.dat gives Run1.
                String runName = path.Substring(path.LastIndexOf('\\') + 1, path.LastIndexOf('.') - path.LastIndexOf('\\') - 1);
                SetFileName(4054, runName);
            }
            else
            {
                SetFileName(4054);
            }
        }

        //初始化参数
        protected override bool InitParam()
        {
            if (m_BaseControl == null)
            {//数据不符合要求，请选择已经完成数据处理的Run
                WpfUtil.WinMsgBox(4026, DHMsgBoxIcon.Warning);
                return false;
            }
            if (!m_BaseControl.m_CanExportToWord)
            {//不支持Word输出
                WpfUtil.WinMsgBox(4042);
                return false;
            }
            if (m_BaseControl.GetChat() == null)
            {//没有数据，请选择已经完成数据处理的Run
                WpfUtil.WinMsgBox(4032, DHMsgBoxIcon.Warning);
                return false;
            }
            // Unlike the earlier checks, this one shows no message box of its own before returning
            // false.
            if (!MSOffice.Util.OfficeInstalled("winWord", false))
            {
                return false;
            }

            // The base checks run only after every Word-specific check has passed.
            if (!base.InitParam())
            {
                return false;
            }

            return true;
        }

        //保存数据
        protected override int SaveData()
        {
            return SaveAsWord();
        }

        //保存数据到Word
        protected int SaveAsWord()
        {
            WordSave ws = CreateSaveWord();

            return ws.Save(this);
        }

        //创建Word保存对象
        protected WordSave CreateSaveWord()
        {
            WordSave ws = new WordSave();

            return ws;
        }
    }
}
