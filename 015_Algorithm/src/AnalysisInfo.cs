/*
 * Holds three settable strings describing one analysis: its method type, the run serial number of
 * the instance it belongs to, and its name. Fields start null, and nothing here checks or links
 * them.
 */
namespace Algorithm
{
    public class AnalysisInfo
    {

        private string m_MethodType;

        /// <summary>
        /// 类型
        /// </summary>
        public string MethodType
        {
            get
            {
                return m_MethodType;
            }
            set
            {
                m_MethodType = value;
            }
        }
        private string m_RunSerialNumber;

        /// <summary>
        /// 实例ID
        /// </summary>
        public string RunSerialNumber
        {
            get
            {
                return m_RunSerialNumber;
            }
            set
            {
                m_RunSerialNumber = value;
            }
        }
        private string m_Name;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// The parameterless constructor leaves every field null, so callers fill the properties
        /// afterward, for example through object initializers.
        /// </summary>
        public AnalysisInfo()
        {
        }
    }
}
