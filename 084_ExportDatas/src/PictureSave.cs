/*
 * Saves a chart control's rendered image straight to the requested file. Save copies the file name
 * and export parameters from the DataExport request. The overridable SaveData then passes the
 * control to FileSaveAsPicture, which writes ExportImage to that path and reports success.
 */
using Algorithm;
using ViewControl;
using ObdeVio;
using FenbeVel;
using ExportDatas.Source.DataExport;

namespace ExportDatas
{
    internal class PictureSave : Save
    {
        #region 字段值
        /// <summary>
        /// 是否第一次保存
        /// </summary>
        protected bool m_IsFirst = true;
        
        
        protected FindPeakVally m_fpv = new FindPeakVally();
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PictureSave() { }

        #endregion

        #region 导出过程

        /// <summary>
        /// 将记录导出到普通图片中(如：Bitmap,Jpeg等)
        /// </summary>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_ExportParam = dataExport.m_ExportParam;
            return SaveData(dataExport.m_BaseControl);
        }
        /// <summary>
        /// 根据不同的控件保存为对应的数据文件
        /// </summary>
        /// <param name="baseControl">数据对象</param>
        protected virtual int SaveData(CommonControl baseControl)
        {
            return FileSaveAsPicture(baseControl);
        }

        /// <summary>
        /// 另存为图片文件
        /// </summary>
        private int FileSaveAsPicture(CommonControl baseControl)
        {
            // No format is chosen here: the image is saved to m_FileName as given. Any exception
            // from the save reaches the caller rather than becoming an error code.
            baseControl.ExportImage.Save(m_FileName);
            return (int)ExportMessage.Success;
        }
        #endregion
    }
}
