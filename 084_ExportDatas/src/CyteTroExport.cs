/*
 * Exports the selected signals to a file named "intercept" by handing this exporter to a new
 * CyteTroSave and returning that object's Save result as the SaveData result. InitParam checks the
 * user selection first: a Combine run needs at least two combined runs, and any other run needs at
 * least one start/end range.
 */
using System;
using System.Linq;

using ObdeVio;
using ExportDatas.Source.DataExport;
using ExportDataPlugin;

namespace ExportDatas
{
    class CyteTroExport : DataExport
    {
        public CyteTroExport()
            :base()
        {
        }

        protected override void SelectFileName()
        {
            m_FileName = "intercept";
        }

        protected override bool InitParam()
        {
            bool bHasResult = true;
            if (m_ExportParam.m_RunAction == Algorithm.RunOperator.Combine)
            {
                if (m_UseSelParam.m_lstCombineRun==null || m_UseSelParam.m_lstCombineRun.Count <=1)
                {
                    bHasResult = false;
                }
            }
            else
            {
                if (m_UseSelParam.m_lstStartEnd == null || m_UseSelParam.m_lstStartEnd.Count == 0)
                {
                    bHasResult = false;
                }
            }
            // base.InitParam still runs when the selection check has already failed, and a false
            // from either check makes the result false.
            if (!base.InitParam())
            {
                return false;
            }
            return bHasResult;
        }

        protected override int SaveData()
        {
            return SaveAsCyteTro();
        }

        protected int SaveAsCyteTro()
        {
            CyteTroSave cytetroSave = CreateSaveCyteTro();
            return cytetroSave.Save(this);
        }

        protected CyteTroSave CreateSaveCyteTro()
        {
            CyteTroSave RetSave = null;
            RetSave = new CyteTroSave();
            return RetSave;
        }
    }
}
