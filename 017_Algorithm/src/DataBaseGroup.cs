/*
 * Provides an analysis group whose settings are a database server, database name, user and
 * password. Each new group starts from a copy of the static template when one is set. LoadGroup
 * reads the settings from XML, lets the base group load, then checks a connection built from them
 * through the shared SQL helper. Only a successful check stores that configuration and sets
 * IsLoadParam. SaveGroup, Clone and IsSameParamGroup carry or compare the same four settings
 * alongside the base group's data.
 */
using System.Xml;
using System.Windows.Controls;
using System.Windows;

namespace Algorithm
{
    class DataBaseGroup : Group
    {
        public DataBaseParam m_DataBaseParam ;


        public static DataBaseParam m_StaticDataBaseParam;

        DHAlgorithm algo;

        public bool IsLoadParam = false ;

        public DataBaseGroup()
        {
            m_GroupName = "DataBase";
            m_GroupType = MathNodeType.MNT_DataBase;

            if (m_StaticDataBaseParam != null)
            {
                // This is a memberwise copy, so later changes to this group's fields do not reach
                // the template or other groups.
                m_DataBaseParam = m_StaticDataBaseParam.Clone();

            }
            else
            {
                m_DataBaseParam = new DataBaseParam();
            }

        }
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            DHAlgorithm algo = null;

            algo = new DataBaseAlgorithm();
            this.InitialAlgorithm(algo);
            this.AddAlgorithm(algo);
            return algo;
            
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            m_DataBaseParam.LoadAlgParam(node);
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

            //建立数据库连接
            TalveDor.SqlDbCfg dbCfg = new TalveDor.SqlDbCfg();

            dbCfg.Source =  m_DataBaseParam.SvrName;
            dbCfg.DbName = m_DataBaseParam.DbName;
            dbCfg.UserName = m_DataBaseParam.UserName;
            dbCfg.Password = m_DataBaseParam.PassWord;

            string sDBConfig = dbCfg.ToString();
            bool bOk = false;

            bOk = TalveDor.SqlDataBaseHelper.Current.CheckConnection(sDBConfig);

            // On failure the method returns early, so IsLoadParam stays false even though the
            // settings and base group were loaded.
            if (!bOk)
            {
                MessageBox.Show("数据库没有连接成功，请检查配置","提示");
                return ;
            }
            else
            {
                TalveDor.SqlDataBaseHelper.Current.SaveDbCfg(sDBConfig);
            }

            this.IsLoadParam = true;
        }
        public override void SaveGroup(XmlElement node)
        {
            m_DataBaseParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            DataBaseGroup gp = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as DataBaseGroup;
            // Gives the clone its own copy of the settings, so edits to one group's fields do not
            // reach the other.
            gp.m_DataBaseParam = m_DataBaseParam.Clone();



            return gp;
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (base.IsSameParamGroup(group) == false)
            {
                return false;
            }

            DataBaseGroup algroup1 = group as DataBaseGroup;
            if (algroup1 != null)
            {
                // Equal only when all four fields, password included, match exactly.
                return algroup1.m_DataBaseParam.IsSameParam(m_DataBaseParam);
            }

            return false;
        }
        public override bool IsSupportEditMath()
        {
            return true;
        }


    }
}
