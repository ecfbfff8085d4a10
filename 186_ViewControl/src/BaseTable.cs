/*
 * Serves as the base WPF control for table views. SetParam stores the main controller, project,
 * host panel and data preview in protected fields that subclasses read. Every other member is a
 * virtual hook whose body is empty or returns false, so a subclass that overrides nothing saves
 * nothing and reports no data. m_Rank holds the level count passed to SetRank.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Algorithm;
using Common;

namespace ViewControl
{
    public class BaseTable : UserControl
    {
        protected IProject m_IProject;
        protected IMainController m_IMainController;
        protected System.Windows.Forms.UserControl m_Panel;
        protected IDataPreview m_DataPreView;
        /// <summary>
        /// 分级情况
        /// </summary>
        protected int m_Rank;

        /// <summary>
        /// Only copies the references, with no checks, so a subclass reading these fields sees null
        /// until this has been called and sees any null argument as it was passed.
        /// </summary>
        public void SetParam(IMainController IMainController, IProject IProject, System.Windows.Forms.UserControl panel, IDataPreview iDataPreview)
        {
            m_IMainController = IMainController;
            m_IProject = IProject;
            m_Panel = panel;
            m_DataPreView = iDataPreview;
        }

        /// <summary>
        /// 设置分级情况
        /// </summary>
        /// <param name="rank"></param>
        public virtual void SetRank(int rank)
        {
            m_Rank = rank;
        }

        /// <summary>
        /// 改变范围
        /// </summary>
        public virtual void ChangeArea()
        {
        }
        /// <summary>
        /// 计算数据
        /// </summary>
        public virtual void CalData()
        {
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual bool Save(string fileName)
        {
            // The default returns false, so a table that does not override Save reports that
            // nothing was written.
            return false;
        }
        /// <summary>
        /// 添加通道
        /// </summary>
        /// <param name="siganl"></param>
        /// <param name="runSerial"></param>
        public virtual void AddController(Signal siganl, string runSerial)
        {
        }
        /// <summary>
        /// 移除通道
        /// </summary>
        /// <param name="siganl"></param>
        public virtual void RemoveController(Signal siganl)
        {
        }

        public virtual void RemoveController(List<Signal> lstSiganl)
        {
        }

        /// <summary>
        /// Each key is a signal and its value is the run serial, matching the single-signal
        /// AddController form.
        /// </summary>
        public virtual void AddController(Dictionary<Signal,string> lstSignal)
        {
        }

        public virtual void SetStyleParam(Display.StyleParamter obj)
        {
        }

        public virtual void ResetColumnWidth()
        {
        }

        public virtual bool IsExistData()
        {
            // The default returns false, so a subclass must override this to report data.
            return false;
        }
    }
}
