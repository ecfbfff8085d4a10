/*
 * Base for sample-data processors: the virtual methods return neutral defaults (no processing,
 * successful reset, position zero) for subclasses to override. IsDeal gates work on the flags of
 * the shared Chat, and the constructor runs the optional InitializeProcessor hook.
 */
using Display;

namespace Display
{
    public partial class SampleDataProcessor
    {
        //构造时的附加初始化：由另一部分类实现，未实现时调用被省略
        partial void InitializeProcessor(SampleDataProcessor processor);

        public BaseLineController m_SingleLineController;
        public Chat m_Chat;
        public ChangeMaxMinCoordValue m_ChangeMaxMin;

        /// <summary>
        /// An exception on the chat blocks all work. An analysis chat proceeds only while
        /// processing sample data or recalculating, and any other chat proceeds only while
        /// sampling. m_Chat must be set before this is called.
        /// </summary>
        protected bool IsDeal()
        {
            if (m_Chat.m_bException)
                return false;
            if (m_Chat.m_isAnalysisChat)
            {
                if (m_Chat.m_bProcessSampleData)
                    return true;
                if (m_Chat.m_bReCalc)
                    return true;
                return false;
            }
            if (m_Chat.m_bSampling)
                return true;
            return false;
        }

        public virtual RSD_PROCESS ProcessSampleData()
        {
            return RSD_PROCESS.NONE_PROCESS;
        }

        public virtual bool Reset(long nDataPos = 0)
        {
            return true;
        }

        public virtual long GetLastPos()
        {
            return 0;
        }
        public SampleDataProcessor()
        {
            InitializeProcessor(this);
        }
    }
}
