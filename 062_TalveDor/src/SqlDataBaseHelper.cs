/*
 * Runs SQL Server commands through one shared SqlCommand, held by a lazily created single instance
 * whose connection string comes from the INI-backed configuration. Each execute method takes the
 * shared lock, sets the command text, replaces the parameter list with the caller's parameters,
 * opens the connection if it is closed, executes, and closes the connection in finally. As a
 * result, calls run one at a time and no connection stays open between them. SaveDbCfg points the
 * command at a new connection string and persists it; CheckConnection tests a string without
 * touching the shared command.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace TalveDor
{
    /// <summary>
    /// SqlServer辅助类
    /// </summary>
    public class SqlDataBaseHelper
    {
        //创建SqlCommand对象
        private SqlCommand m_Cmd;
        private static SqlDataBaseHelper m_SqlDataBaseHelper = null;
        /// <summary>
        /// Guards both first creation of the instance and every execute method, so queries from
        /// different threads never overlap on the shared command.
        /// </summary>
        private static readonly object m_lock = new object();

        /// <summary>
        /// Reads the connection string once, on first access to Current; the connection is created
        /// but not opened here, so an unreachable server shows up only at the first query.
        /// </summary>
        private SqlDataBaseHelper()
        {
            string BaseDir = System.Windows.Forms.Application.StartupPath;
            string dbCfg = IniFactoryHelper.Current.ReadDbConfig();

            SqlConnection sqlconnect = new SqlConnection(dbCfg);
            //创建Sqlcommand对象
            m_Cmd = new SqlCommand();
            m_Cmd.Connection = sqlconnect;
        }

        /// <summary>
        /// Checks for null without the lock and again inside it, so concurrent first callers create
        /// only one instance.
        /// </summary>
        public static SqlDataBaseHelper Current {
            get {
                if (m_SqlDataBaseHelper == null) {
                    lock (m_lock) {
                        if (m_SqlDataBaseHelper == null) {
                            m_SqlDataBaseHelper = new SqlDataBaseHelper();
                            return m_SqlDataBaseHelper;
                        }
                    }
                }
                return m_SqlDataBaseHelper;
            }
        }

        /// <summary>
        /// Returns true only if a connection with the given string opens; an exception from Open
        /// yields false, and the test connection is closed and disposed either way.
        /// </summary>
        public Boolean CheckConnection(string sConnection)
        {
            Boolean bReturn = true;
            SqlConnection myConnection = new SqlConnection(sConnection);
            try
            {
                myConnection.Open();
            }
            catch (Exception e)
            {
                bReturn = false;
            }
            finally
            {
                myConnection.Close();
                myConnection.Dispose();
                myConnection = null;
            }
            return bReturn;
        }

        /// <summary>
        /// The SqlConnection is built before the write, so a string that fails to parse throws
        /// before anything reaches the INI configuration; later queries use the replacement
        /// connection.
        /// </summary>
        public void SaveDbCfg(string sNewDbCfg)
        {
            SqlConnection sqlconnect = new SqlConnection(sNewDbCfg);
            m_Cmd.Connection = sqlconnect;
            IniFactoryHelper.Current.WriteDbConfig(sNewDbCfg);
        }

        /// <summary>
        /// Returns the affected-row count, for example 3 for an UPDATE matching three rows; errors
        /// reach the caller after finally has closed the connection.
        /// </summary>
        public int ExecuteNonQuery(string strSql, params SqlParameter[] objs)
        {
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            //执行Sql语句的方法 
            m_Cmd.CommandText = strSql;

            int changedRow;
            try
            {
                // Clearing first drops the parameters left on the shared command by the previous
                // call, which stay attached until then.
                m_Cmd.Parameters.Clear();
                foreach (SqlParameter obj in objs)
                {
                    m_Cmd.Parameters.Add(obj);
                }
                // Opens only from the Closed state; the finally closes it again, so each call
                // opens and closes its own connection.
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                changedRow = m_Cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_Cmd.Connection.Close();
            }

            return changedRow;
            }
        }

        /// <summary>
        /// Static switch read only by ExecuteDataBaseQuery; while it is false, that method skips
        /// execution and reports 0 changed rows.
        /// </summary>
        public static Boolean IsNeedSaveOrNot = true;
        /// <summary>
        /// Behaves like ExecuteNonQuery except for the IsNeedSaveOrNot check, which runs after the
        /// parameters are attached, so a skipped call still leaves them on the shared command.
        /// </summary>
        public int ExecuteDataBaseQuery(string strSql, params SqlParameter[] objs)
        {
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            //执行Sql语句的方法 
            m_Cmd.CommandText = strSql;

            int changedRow;
            try
            {
                m_Cmd.Parameters.Clear();
                foreach (SqlParameter obj in objs)
                {
                    m_Cmd.Parameters.Add(obj);
                }
                // The early return still runs the finally block, which closes the connection even
                // though this call never opened it.
                if (!IsNeedSaveOrNot)
                    return 0;
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                changedRow = m_Cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_Cmd.Connection.Close();
            }

            return changedRow;
            }
        }

        public DataSet ExecuteDataSet(string strSql, params SqlParameter[] objs)
        {
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            //执行Sql语句的方法 
            m_Cmd.CommandText = strSql;

            DataSet returnData = null;
            try
            {
                m_Cmd.Parameters.Clear();
                foreach (SqlParameter obj in objs)
                {
                    m_Cmd.Parameters.Add(obj);
                }
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                // Fill puts each result set into its own DataTable (Table, Table1, ...); since the
                // connection is already open, Fill leaves it open and the finally closes it.
                SqlDataAdapter dap = new SqlDataAdapter(m_Cmd);
                returnData = new DataSet();
                dap.Fill(returnData);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_Cmd.Connection.Close();
            }
            return returnData;
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when no rows come back; it opens the
        /// connection before loading parameters, which does not change the result.
        /// </summary>
        public Object ExecuteScalar(string strSql, params SqlParameter[] objs)
        {
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            //执行Sql语句的方法 
            m_Cmd.CommandText = strSql;

            Object returnData = null;
            try
            {
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                m_Cmd.Parameters.Clear();
                foreach (SqlParameter obj in objs)
                {
                    m_Cmd.Parameters.Add(obj);
                }

                returnData = m_Cmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_Cmd.Connection.Close();
            }

            return returnData;
            }
        }
    }
}
