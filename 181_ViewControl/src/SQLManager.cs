/*
 * Gives one shared access point to the SQL signal database. It is created lazily on first use of
 * Current, and at that point it reads the connection settings through IniFactoryHelper. SetParam
 * replaces those settings and saves them through SqlDataBaseHelper. The read methods pass through
 * to static SignalDbHelper calls, and ReadSignalData picks between raw values and one column of
 * the sample statistics. The static helpers read SQLChatConfig.xml and fall back to built-in
 * defaults when it is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using TalveDor;
using System.Xml;

namespace ViewControl
{
    public class SQLManager
    {
        /// <summary>
        /// The single instance is built by Current using double-checked locking on m_lock, so
        /// concurrent first calls create only one manager.
        /// </summary>
        private static SQLManager m_SQLManager=null;  
        private static readonly object m_lock = new object();  
        private SignalDbHelper m_SignalDbHelper;
        private SqlDbCfg m_SqlDbCfg;
        private SqlDataBaseHelper m_SqlDataBaseHelper;

        /// <summary>
        /// The four connection properties read straight from the current config object, so they
        /// reflect any SetParam call right away.
        /// </summary>
        public string DbName
        {
            get { return m_SqlDbCfg.DbName; }
        }

        public string ServerName
        {
            get { return m_SqlDbCfg.Source; }
        }

        public string UserName
        {
            get { return m_SqlDbCfg.UserName; }
        }

        public string Password
        {
            get { return m_SqlDbCfg.Password; }
        }

        private SQLManager()
        {
            m_SignalDbHelper = new SignalDbHelper();
            m_SqlDataBaseHelper = SqlDataBaseHelper.Current;
            m_SqlDbCfg = ReadDbConfig();
        }

        public static SQLManager Current
        {   
            get
            {
                if (m_SQLManager == null)
                {  
                    lock (m_lock)
                    {  
                        if (m_SQLManager == null)  
                            m_SQLManager = new SQLManager();  
                    }  
                }  
                return m_SQLManager;     
            }  
        }

        /// <summary>
        /// All four values are overwritten before Reload, so the saved config always holds the full
        /// new set.
        /// </summary>
        public void SetParam(string dbname,string servername,string username,string password)
        {
            m_SqlDbCfg.DbName = dbname;
            m_SqlDbCfg.Source = servername;
            m_SqlDbCfg.UserName = username;
            m_SqlDbCfg.Password = password;
            Reload();
        }

        public List<SignalInfo> ReadSignalList()
        {
            List<SignalInfo> lstSignal = SignalDbHelper.ReadAllSignal();
            return lstSignal;
        }
       
        public void Reload()
        {
            // The config's string form is what gets saved here. CheckConnection tests that same
            // string without saving it.
            m_SqlDataBaseHelper.SaveDbCfg(m_SqlDbCfg.ToString());
        }

        public bool CheckConnection()
        {
            return m_SqlDataBaseHelper.CheckConnection(m_SqlDbCfg.ToString());
        }

        public List<KeyValuePair<DateTime, float>> ReadSignalAlData(int nId)
        {
            return SignalDbHelper.ReadSignalAlData(nId);
        }

        public List<KeyValuePair<DateTime, float>> ReadSignalAlData(int nId,DateTime dtStart,DateTime dtEnd)
        {
            return SignalDbHelper.ReadSignalAlData(nId, dtStart, dtEnd);
        }

        public List<SampleCharacter> ReadSampleCharacter(int nId)
        {
            return SignalDbHelper.ReadSampleCharacter(nId);
        }

        public List<SampleCharacter> ReadSampleCharacter(int nId, DateTime dtStart, DateTime dtEnd)
        {
            return SignalDbHelper.ReadSampleCharacter(nId, dtStart, dtEnd);
        }

        /// <summary>
        /// A datatype of 0 returns raw values. Values 1 to 4 read the sample statistics and keep
        /// one field: 1 average, 2 fltVir, 3 maximum, 4 minimum. Any other value still reads the
        /// statistics but returns an empty list.
        /// </summary>
        public List<KeyValuePair<DateTime, float>> ReadSignalData(int nId,int datatype)
        {
            if (datatype == 0)
            {
                return SignalDbHelper.ReadSignalAlData(nId);
            }
            return SampleCharacterConvertToKeyValue(SignalDbHelper.ReadSampleCharacter(nId),datatype);
        }

        /// <summary>
        /// Each sample keeps its time and one chosen field, in the order of the input list. For
        /// datatype 3, samples with maxima 5 and 7 become two pairs holding 5 and 7.
        /// </summary>
        private List<KeyValuePair<DateTime, float>> SampleCharacterConvertToKeyValue(List<SampleCharacter>list, int datatype)
        {
            List<KeyValuePair<DateTime, float>> lstKeyValue = new List<KeyValuePair<DateTime, float>>();
            switch (datatype)
            {
                case 1:
                    foreach (var item in list)
                    {
                        lstKeyValue.Add(new KeyValuePair<DateTime,float>(item.DtTime,item.fltAve));
                    }
                    break;
                case 2:
                    foreach (var item in list)
                    {
                        lstKeyValue.Add(new KeyValuePair<DateTime, float>(item.DtTime, item.fltVir));
                    }
                    break;
                case 3:
                    foreach (var item in list)
                    {
                        lstKeyValue.Add(new KeyValuePair<DateTime, float>(item.DtTime, item.fltMax));
                    }
                    break;
                case 4:
                    foreach (var item in list)
                    {
                        lstKeyValue.Add(new KeyValuePair<DateTime, float>(item.DtTime, item.fltMin));
                    }
                    break;
            }
            return lstKeyValue;
        }

        /// <summary>
        /// Works like the overload without dates, limited to the given time range.
        /// </summary>
        public List<KeyValuePair<DateTime, float>> ReadSignalData(int nId, int datatype,DateTime dtStart,DateTime dtEnd)
        {
            if (datatype == 0)
            {
                return SignalDbHelper.ReadSignalAlData(nId,dtStart,dtEnd);
            }
            return SampleCharacterConvertToKeyValue(SignalDbHelper.ReadSampleCharacter(nId,dtStart,dtEnd), datatype);
        }

        public List<KeyValuePair<DateTime,float>> ReadModeFreque(int nDirect,int nRank)
        {
            return SignalDbHelper.ReadModeFreque(nDirect,nRank);
        }

        public List<KeyValuePair<DateTime, float>> ReadModeFreque(int nDirect, int nRank,DateTime dtStart,DateTime dtEnd)
        {
            return SignalDbHelper.ReadModeFreque(nDirect,nRank,dtStart,dtEnd);
        }

        /// <summary>
        /// Reads the first FrequeOrder element under the config root. The result is 3 when there is
        /// no such element or when loading or parsing throws.
        /// </summary>
        public static int GetOrderCount()
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(ConfigFilePath);
                XmlElement rootEle = xmldoc.DocumentElement;
                XmlNodeList lstOrderele = rootEle.SelectNodes(("FrequeOrder"));
                return lstOrderele.Count > 0 ? ObdeVio.ExtFun.ToInt(lstOrderele[0].InnerText) : 3;
            }
            catch
            {
                return 3;
            }
        }

        /// <summary>
        /// Starts from max 10 and min -10. Type 1 switches to the FrequeMaxMinCoord node and a min
        /// of 0. The node's Max and Min attributes override the defaults when present. If Max
        /// parses but Min throws, max keeps its parsed value and min stays at the default.
        /// </summary>
        public static void GetMaxMinCoordValue(int type,out float max,out float min)
        {
            string strNodeName = "AlarmMaxMinCoord";
            max = 10;
            min = -10;
            if (type == 1)
            {
                strNodeName = "FrequeMaxMinCoord";
                min = 0;
            }
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(ConfigFilePath);
                XmlElement rootEle = xmldoc.DocumentElement;
                XmlNodeList lstOrderele = rootEle.SelectNodes(strNodeName);
                if (lstOrderele.Count > 0)
                {
                    max = Single.Parse(lstOrderele[0].Attributes["Max"].Value);
                    min = Single.Parse(lstOrderele[0].Attributes["Min"].Value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null config from the INI reader is replaced by a new default config, so the connection
        /// properties above always have an object to read.
        /// </summary>
        public SqlDbCfg ReadDbConfig()
        {
            SqlDbCfg sqlCfg = (SqlDbCfg)IniFactoryHelper.Current.ReadDbConfig();
            if (sqlCfg == null)
                return new SqlDbCfg();
            return sqlCfg;
        }

        /// <summary>
        /// This path is the config directory plus SQLChatConfig.xml. It is used by both static
        /// config readers.
        /// </summary>
        public static readonly string ConfigFilePath = System.IO.Path.Combine(ObdeVio.Utility.CfgDir, "SQLChatConfig.xml");
    }
}
