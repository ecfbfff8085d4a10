/*
 * Public entry point for all exports: OutPut checks the parameters, clears the shared cancel flag,
 * builds the DataExport subclass that matches OutputType and returns its Save result. It returns
 * false for a null parameter set or an output type with no matching case, and no exporter runs in
 * either case.
 */
using Algorithm;
using ExportDatas.Source.DataExport;
using ExportDataPlugin;
using ViewControl;
namespace ExportDatas
{
    /// <summary>
    /// 导出文件接口
    /// </summary>
    public class Export
    {
        /// <summary>
        /// 输出
        /// </summary>
        public bool OutPut(ExportParam param, ExportUserSelTmpParam usesel, CommonControl baseControl, IProject project = null)
        {
            if (param == null)
            {
                return false;
            }

            // The static cancel flag is read by every saver's loops, so it is cleared before each
            // export. Without this, a cancel left over from an earlier run would stop this one at
            // once.
            ProgressBarUtil.m_IsExportCanceled = false;

            DataExport dataExport = CreateExport(param.OutputType);
            if (dataExport == null)
            {
                return false;
            }
            // The chosen exporter gets the user selection, the control and the optional project
            // unchanged.
            return dataExport.Save(param, usesel, baseControl, project);
        }

        private DataExport CreateExport(int OutputType)
        {
            DataExport dataExport = null;
            // Each case maps one SirFileDate value to one exporter, with Ascii2DataType going to
            // AscExport and OtherDataType to CyteTroExport. Any other value leaves null.
            switch (OutputType)
            {
                case (int)SirFileDate.PictureDataType:
                    dataExport = new PictureExport();
                    break;
                case (int)SirFileDate.WordDataType:
                    dataExport = new WordExport();
                    break;
                case (int)SirFileDate.MatLabDataType:
                    dataExport = new MatLabExport();
                    break;
                case (int)SirFileDate.TextDataType:
                    dataExport = new TextExport();
                    break;
                case (int)SirFileDate.Ascii2DataType:
                    dataExport = new AscExport();
                    break;
                case (int)SirFileDate.UFFDataType:
                    dataExport = new UFFExport();
                    break;
                case (int)SirFileDate.ExcelDataType:
                    dataExport = new ExcelExport();
                    break;
                case (int)SirFileDate.AccessDataType:
                    dataExport = new AccessExport();
                    break;
                case (int)SirFileDate.OtherDataType:
                    dataExport = new CyteTroExport();
                    break;
                case (int)SirFileDate.ReportDataType:
                    dataExport = new ReportExport();
                    break;
                case (int)SirFileDate.AreaDataType:
                    dataExport = new AreaExcelExport();
                    break;
                case (int)SirFileDate.WavDataType:
                    dataExport = new WavExport();
                    break;
                default:
                    break;
            }
            return dataExport;
        }
    }

}
