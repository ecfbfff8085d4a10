using System;
using System.Data.SqlClient;
using System.Data;
using ObdeVio;

namespace TalveDor
{
    /// <summary>
    /// 数据库连接操作类
    /// </summary>
    public class SqlDataBaseHelper 
    {
        private SqlDataBaseHelper()
        { }

        /// <summary>
        /// 单例模式的实现
        /// </summary>
        /// <returns>操作数据库的类</returns>
        public static SqlDataBaseHelper Current
        {
            // Double-checked creation under m_lock gives one shared instance; the same lock later
            // serialises commands on it.
            get 
            {
                if (m_SqlDataBaseHelper == null)
                {
                    lock (m_lock)
                    {
                        if (m_SqlDataBaseHelper == null)
                        {
                            m_SqlDataBaseHelper = new SqlDataBaseHelper();
                            return m_SqlDataBaseHelper;
                        }
                    }
                }
                return m_SqlDataBaseHelper;
            }
        }

        private static SqlDataBaseHelper m_SqlDataBaseHelper = null;
        private static readonly object m_lock = new object();

        /// <summary>
        /// One command and connection are shared by every caller, so each call holds the lock while
        /// it sets, runs and closes them.
        /// </summary>
        private SqlCommand m_Cmd;
        private string m_DataBaseCfg;

        /// <summary>
        /// 提示是否手动保存
        /// </summary>
        public static bool IsNeedSaveOrNot = true;
        
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Replaces the connection on every Init with one for the last string checked, so Init
            // must follow CheckConnection.
            SqlConnection sqlConn = new SqlConnection(m_DataBaseCfg);
            if (m_Cmd == null)
            {
                m_Cmd = new SqlCommand();
            }
            m_Cmd.Connection = sqlConn;  
        }

        /// <summary>
        /// 检查连接是否成功
        /// </summary>
        /// <param name="sConnection">连接字符串</param>
        /// <returns>是否成功成功</returns>
        public bool CheckConnection(string sConnection)
        {
            bool bSuccessed = true;
            

            // Stored even when the open fails, so a later Init would use an unreachable string.
            m_DataBaseCfg = sConnection;
            SqlConnection conn = new SqlConnection(sConnection);
            try
            {
                conn.Open();
            }
            catch (Exception )
            { 
                bSuccessed = false;
            }
            finally 
            {
                conn.Close();
                conn.Dispose();
                conn = null;
            }
            return bSuccessed;
        }


        /// <summary>
        /// 数据库操作
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="objs">参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string strSql,params SqlParameter[] objs)
        {
            // CommandText and Parameters are set inside the lock, so another thread cannot overwrite
            // them before this call runs.
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            m_Cmd.CommandText = strSql;
            try
            {
                // Cleared first because the command is reused; SqlParameter objects cannot belong
                // to two collections at once.
                m_Cmd.Parameters.Clear();
                foreach (var obj in objs)    
                {
                    m_Cmd.Parameters.Add(obj);
                }
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                return m_Cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // Rethrowing this way resets the stack trace to this method.
                throw e;
            }
            finally
            {
                // Closed after each call, so every statement opens a fresh connection from the
                // pool.
                m_Cmd.Connection.Close();
            }
            }
        }

        /// <summary>
        /// 执行查询sql语句返回DataSet对象
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="objs">参数</param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string strSql,params SqlParameter[] objs)
        {
            DataSet ds = null;
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            m_Cmd.CommandText = strSql;
            try
            {
                // Cleared first because the command is reused, so leftovers from an earlier call
                // do not stay on the shared command.
                m_Cmd.Parameters.Clear();
                foreach (var obj in objs)
                {
                    m_Cmd.Parameters.Add(obj);
                }
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                SqlDataAdapter dataAdapter = new SqlDataAdapter(m_Cmd);
                ds = new DataSet();
                dataAdapter.Fill(ds);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_Cmd.Connection.Close();
            }
            }
            return ds;
        }

        /// <summary>
        /// 执行查询返回第一个object对象
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="objs">参数</param>
        /// <returns></returns>
        public object ExecuteScalar(string strSql,params SqlParameter[] objs)
        {
            object result = null;
            lock (m_lock)
            {
            m_Cmd.CommandType = CommandType.Text;
            m_Cmd.CommandText = strSql;
            try
            {
                if (m_Cmd.Connection.State == ConnectionState.Closed)
                {
                    m_Cmd.Connection.Open();
                }
                m_Cmd.Parameters.Clear();
                foreach (var obj in objs)
                {
                    m_Cmd.Parameters.Add(obj);
                }
                result = m_Cmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_Cmd.Connection.Close();
            }
            }
            return result;
        }

        /// <summary>
        /// 批量提交数据
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="tableName"></param>
        public void ExcuteSqlTable(DataTable dt, string tableName)
        {
            SqlBulkCopy bulkCopy = null;
            try
            {
                // Bulk copy opens its own connection from the stored string; the shared connection
                // opened below is not used for the copy.
                bulkCopy = new SqlBulkCopy(m_DataBaseCfg);
                bulkCopy.DestinationTableName = tableName;
                // All rows go in one batch; with zero rows the write is skipped below.
                bulkCopy.BatchSize = dt.Rows.Count;
                lock (m_lock)
                {
                    if (m_Cmd.Connection.State == ConnectionState.Closed)
                    {
                        m_Cmd.Connection.Open();
                    }
                    // The null test comes after dt.Rows was already read above, so a null table
                    // throws there and is logged and rethrown below.
                    if (dt != null && dt.Rows.Count != 0)
                    {
                        bulkCopy.WriteToServer(dt);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures are logged and rethrown, so callers can detect a lost batch.
                Utility.WriteLog("批量数据提交失败！" + ex.Message, Utility.LogLevel.Debug);
                throw;
            }
            finally
            {
                if (bulkCopy != null)
                {
                    bulkCopy.Close();
                }
            }
        }
    }
}
