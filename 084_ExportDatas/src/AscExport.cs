/*
 * Chooses the ASC writer from the IsSaveInOneFile flag: AscCombineSave when it is set,
 * AscSplitSave otherwise. The writer's Save is then called with the export object.
 */
using ObdeVio;
using ExportDataPlugin;
using ExportDatas.Source.DataExport;
using ViewControl;
using Algorithm;

namespace ExportDatas
{
    internal class AscExport:DataExport
    {
        public AscExport()
        {
        }
        protected override int SaveData()
        {
            return SaveAsAsc();
        }
        protected int SaveAsAsc()
        {
            AscSave ascSave = CreateSaveAsc();
            return ascSave.Save(this);
        }
        protected AscSave CreateSaveAsc()
        {
            AscSave ascSave = null;
            if (m_ExportParam.IsSaveInOneFile)
            {
                ascSave = new AscCombineSave();
            }
            else
            {
                ascSave = new AscSplitSave();
            }
            return ascSave;
        }
        /// <summary>
        /// Makes the same choice for another DataExport's parameters and passes fns on to Save
        /// unchanged. TextCombineSave.SaveAsAsc calls it this way.
        /// </summary>
        public int SaveAsAsc(DataExport dataExport, StrList fns = null)
        {
            AscSave ascSave = CreateSaveAsc(dataExport.m_ExportParam);
            return ascSave.Save(dataExport, fns);
        }
        protected AscSave CreateSaveAsc(ExportParam exportParam)
        {
            AscSave ascSave = null;
            if (exportParam.IsSaveInOneFile)
            {
                ascSave = new AscCombineSave();
            }
            else
            {
                ascSave = new AscSplitSave();
            }
            return ascSave;
        }
    }
}
