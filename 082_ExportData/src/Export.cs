/*
 * Picks an exporter for the requested output type and hands the save to it. OutPut rejects a null
 * parameter object. CreateExport then turns the integer OutputType into a new DataExport subclass
 * instance. That instance's Save receives the parameters, user selection, control and project as
 * they were passed in. No state is kept between calls, since every call builds its own exporter.
 */
using ExportDataPlugin;
using Algorithm;
using ViewControl;


namespace ExportData
{
    public class Export
    {
        /// <summary>
        /// Returns false when param is null or its OutputType matches no case; otherwise the result
        /// is whatever the chosen exporter's Save reports.
        /// </summary>
        public bool OutPut(ExportParam param, ExportUserSelTmpParam usesel, CommonControl baseControl, IProject project = null)
        {
            if (null == param)
            {
                return false;
            }
            DataExport export = this.CreateExport(param.OutputType);
            if (null == export)
            {
                return false;
            }
            return export.Save(param, usesel, baseControl, project);
        }
        private DataExport CreateExport(int OutputType)
        {
            DataExport export = null;
            
            // Each case compares against an ExportTYPE member cast to int; an unmatched value
            // falls through the switch untouched and null is returned.
            switch (OutputType)
            {
                case (int)ExportTYPE.XLS:
                    export = new ExcelExport();
                    break;
                case (int)ExportTYPE.TEXT:
                    export = new TextExport();
                    break;
                case (int)ExportTYPE.HP:
                    export = new PicExport();
                    break;
                case (int)ExportTYPE.UFF:
                    export = new UFFExport();
                    break;
                case (int)ExportTYPE.WORD:
                    export = new WordExport();
                    break;
                case (int)ExportTYPE.MATLAB:
                    export = new MatlabExport();
                    break;
                case (int)ExportTYPE.DAT:
                    export = new CyteTroExport();
                    break;
                case (int)ExportTYPE.MDB:
                    export = new AcessExport();
                    break;
                case (int)ExportTYPE.REPORT:
                    export = new ReportWrapper();
                    break;
                case (int)ExportTYPE.AREA:
                    export = new AreaExcel();
                    break;
                case (int)ExportTYPE.WAV:
                    export = new WavExport();
                    break;
            }
            return export;
        }
    }
}
