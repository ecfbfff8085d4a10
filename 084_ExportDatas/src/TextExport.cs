/*
 * Exports data as text. SaveData creates a TextSave subclass and passes this exporter to its Save.
 * IsSaveInOneFile picks TextCombineSave for one output file or TextSplitSave for several. The
 * public SaveAsText overload lets another exporter reuse the same choice, reading that exporter's
 * ExportParam and forwarding an optional file-name list.
 */
using FenbeVel;
using ObdeVio;

using ZaldeRia;

using ExportDatas.Source.DataExport;

namespace ExportDatas
{
    /// <summary>
    /// 文本到出器。
    /// 完成文本数据到处功能。
    /// </summary>
    class TextExport : DataExport
    {
        public TextExport()
        {
        }

        //保存数据
        protected override int SaveData()
        {
            return SaveAsText();
        }

        //保存数据到文本
        protected int SaveAsText()
        {
            TextSave ts = CreateSaveText();

            return ts.Save(this);
        }

        //创建文本保存对象
        protected TextSave CreateSaveText()
        {
            TextSave ts = null;
            if (m_ExportParam.IsSaveInOneFile)
            {//保存到一个文件里面
                ts = new TextCombineSave();
            }
            else
            {//按分块数生成多个文件
                ts = new TextSplitSave();
            }

            return ts;
        }

        //保存数据到文本
        public int SaveAsText(DataExport dataExport, StrList fns = null)
        {
            // The saver is chosen from the passed exporter's parameters, not from this instance's
            // m_ExportParam, so this object's own settings play no part.
            TextSave ts = CreateSaveText(dataExport.m_ExportParam);

            return ts.Save(dataExport, fns);
        }

        //创建文本保存对象
        protected TextSave CreateSaveText(Algorithm.ExportParam exportParam)
        {
            TextSave ts = null;
            if (exportParam.IsSaveInOneFile)
            {//保存到一个文件里面
                ts = new TextCombineSave();
            }
            else
            {//按分块数生成多个文件
                ts = new TextSplitSave();
            }

            return ts;
        }
    }
}
