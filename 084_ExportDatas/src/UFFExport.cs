/*
 * UFF exporter. SaveData builds a UFFCombineSave when IsSaveInOneFile is set, otherwise a
 * UFFSplitSave, and returns that object's code from Save(this, null).
 */
using ObdeVio;
using ExportDataPlugin;
using ExportDatas.Source.DataExport;
using System.Windows.Forms;
using ViewControl;
using FenbeVel;

namespace ExportDatas
{
    internal class UFFExport : DataExport
    {
        public UFFExport()
        {

        }
        protected override int SaveData()
        {
            return SaveAsUFF();
        }

        protected int SaveAsUFF()
        {
            UFFSave save = this.CreateSaveUFF();
            return save.Save(this, null);
        }

        protected UFFSave CreateSaveUFF()
        {
            UFFSave uffSave = null;
            // ResetSaveFileType may already have set this flag before SaveData runs.
            if (this.m_ExportParam.IsSaveInOneFile)
            {
                uffSave = new UFFCombineSave();
            }
            else
            {
                uffSave = new UFFSplitSave();
            }

            return uffSave;
        }
    }
}
