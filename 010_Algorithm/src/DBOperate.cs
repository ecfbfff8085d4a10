/*
 * Sets up and writes the strain acquisition tables in SQL Server through the shared
 * SqlDataBaseHelper. LinkDataBase must succeed first: it stores the connection string in the
 * helper, binds the helper's command to it and creates the three tables, and every later call runs
 * on that command or string. A caller then records sensors with InsertSensorMess and opens a
 * control row with InsertValueControl, which returns the row's id. Readings built on
 * GetTableSchema are bulk-loaded through InsertValues, and UpdataValueControl closes the control
 * row by that id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TalveDor;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public class DBOperate
    {
        /// <summary>
        /// 连接数据库
        /// </summary>
        /// <param name="param">数据库参数</param>
        /// <returns>是否连接成功</returns>
        public static bool LinkDataBase(DataBaseParam param)
        {
            //数据库参数判定，参数为空时，
            if (string.IsNullOrEmpty(param.SerName) || string.IsNullOrEmpty(param.DbName) || string.IsNullOrEmpty(param.UserName) || string.IsNullOrEmpty(param.PassWord))
            {
                // All four fields must be non-empty, so a blank password also fails here, before
                // any connection is tried.
                return false;
            }
            // ToString builds the connection string from the four fields.
            string sConnection = param.ToString();
            // CheckConnection opens and closes a trial connection and also stores the string in
            // the helper; Init builds its connection from that stored string, so this call must
            // come first.
            if (!SqlDataBaseHelper.Current.CheckConnection(sConnection))
                return false;
            //数据库连接成功，进行其他初始化工作
            SqlDataBaseHelper.Current.Init();
            
            // A working connection is not enough on its own: the result is false if any table
            // cannot be created.
            return CreateTable();
        }

        /// <summary>
        /// 创建并初始化表格
        /// </summary>
        /// <returns>是否操作成功</returns>
        private static bool CreateTable()
        {
            // Each statement looks the name up among user tables (xtype 'U') and creates the table
            // only if it is absent, so running this on every connect is harmless; an existing
            // table is left as it is even if its columns differ.
            string createSql = "if not exists (select * from sys.sysobjects where (name = 'RT_STRAIN_TRANSDUCER') AND (xtype = 'U'))"
             + " begin create table RT_STRAIN_TRANSDUCER (TRANSDUCER_ID varChar(100),"
             + " TRANSDUCER_NUMBER  varChar(100),TRANSDUCER_NAME  varChar(100),TRANSDUCER_LOCATION varChar(100),"
             + " TRANSDUCER_REMARKS varChar(100),CREATE_DATE DateTime default null,UPDATE_DATE DateTime default null) end";
            try
            {
                // 创建传感器信息表
                SqlDataBaseHelper.Current.ExecuteNonQuery(createSql);
            }
            catch (Exception)
            { return false; }

            // The statements run in order and the first failure returns false, leaving tables
            // created earlier in place and skipping the rest.
            createSql = "if not exists (select * from sys.sysobjects where (name = 'RT_STRAIN_CONTROL') AND (xtype = 'U'))"
                + " begin create table RT_STRAIN_CONTROL (STRAIN_CONTROL_ID varChar(100),STRAIN_CONTROL_STIME  DateTime,"
                + "STRAIN_CONTROL_ETIME DateTime default null,STRAIN_CONTROL_INTERVAL float,STRAIN_CONTROL_REMARKS varChar(100),"
                + "CREATE_DATE DateTime default null,UPDATE_DATE DateTime default null) end";
            try
            {
                // 创建采集控制表
                SqlDataBaseHelper.Current.ExecuteNonQuery(createSql);
            }
            catch (Exception)
            { return false; }

            // Column order here must match GetTableSchema, because bulk copy without column
            // mappings matches columns by position.
            createSql = "if not exists (select * from sys.sysobjects where (name = 'RT_STRAIN_DATA') AND (xtype = 'U'))"
           + " begin create table RT_STRAIN_DATA (STRAIN_DATA_ID varChar(100),STRAIN_CONTROL_ID  varChar(100),"
           + "TRANSDUCER_NUMBER varChar(100),STRAIN_DATA_TIME DateTime,STRAIN_DATA_VALUE float,"
           + "STRAIN_DATA_REMARKS varChar(100),CREATE_DATE DateTime default null,UPDATE_DATE DateTime default null) end";
            try
            {
                // 创建数据采集表
                SqlDataBaseHelper.Current.ExecuteNonQuery(createSql);
            }
            catch (Exception)
            { return false; }
            return true;
        }

        /// <summary>
        /// 插入传感器信息
        /// </summary>
        /// <param name="lst">传感器信息列表</param>
        public static bool InsertSensorMess(List<SensorMessage> lst)
        {
            string strId, strSql;
            foreach (SensorMessage msg in lst)
            {
                // A new id is made for every sensor, even when its row is then skipped as a
                // duplicate.
                Guid id = Guid.NewGuid();
                strId = id.ToString();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@id", strId));
                // Nulls become empty strings so each parameter carries a value; a sensor with a
                // null name is then matched against stored empty names.
                parameters.Add(new SqlParameter("@number", msg.ChannelID ?? string.Empty));
                parameters.Add(new SqlParameter("@name", msg.SensorName ?? string.Empty));
                // The insert runs only when no row has the same number and name, so repeated calls
                // do not duplicate sensors.
                strSql = "if not exists (SELECT   TRANSDUCER_ID FROM      RT_STRAIN_TRANSDUCER WHERE   (TRANSDUCER_NUMBER = @number"
                    + ") AND (TRANSDUCER_NAME = @name))"
                + "begin insert into RT_STRAIN_TRANSDUCER(TRANSDUCER_ID,TRANSDUCER_NUMBER,TRANSDUCER_NAME";
                // Optional columns are added only when non-empty, and omitted ones stay NULL. The
                // blocks below must append values in the same order, so columns and values line
                // up: with Position "A" and no Description the statement ends
                // (TRANSDUCER_ID,TRANSDUCER_NUMBER,TRANSDUCER_NAME,TRANSDUCER_LOCATION)
                // values(@id,@number,@name,@location) end.
                if (!string.IsNullOrEmpty(msg.Position))
                {
                    strSql += ",TRANSDUCER_LOCATION";
                }
                    
                if (!string.IsNullOrEmpty(msg.Description))
                {
                    strSql += ",TRANSDUCER_REMARKS";
                }
                strSql += ") values(@id,@number,@name";
                
                if (!string.IsNullOrEmpty(msg.Position))
                {
                    strSql += ",@location";
                    parameters.Add(new SqlParameter("@location", msg.Position));
                }
                if (!string.IsNullOrEmpty(msg.Description))
                {
                    strSql += ",@remarks";
                    parameters.Add(new SqlParameter("@remarks", msg.Description));
                }
                strSql += ") end";
                // A failing sensor does not stop the loop, and the method returns true whatever
                // each row's outcome.
                try
                {
                    SqlDataBaseHelper.Current.ExecuteNonQuery(strSql, parameters.ToArray());
                }
                catch (System.Exception)
                { }       
            }
            return true;
        }

        /// <summary>
        /// 插入采集控制表
        /// </summary>
        /// <param name="dt">开始采集的日期</param>
        /// <param name="freq">采集频率</param>
        /// <param name="description">注释</param>
        /// <returns>生成的ID</returns>
        public static string InsertValueControl(DateTime dt, float freq,string description)
        {
            string strId, strSql;
            // The id is generated in code and returned, so the caller can later pass it to
            // UpdataValueControl.
            Guid id = Guid.NewGuid();
            strId = id.ToString();
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@id", strId));
            parameters.Add(new SqlParameter("@stime", dt));
            parameters.Add(new SqlParameter("@interval", freq));
            strSql = "insert into RT_STRAIN_CONTROL(STRAIN_CONTROL_ID,STRAIN_CONTROL_STIME,STRAIN_CONTROL_INTERVAL";
            // Remarks are added to the column list and the value list in step; an empty
            // description leaves STRAIN_CONTROL_REMARKS NULL. STRAIN_CONTROL_ETIME is not set here
            // and stays NULL until UpdataValueControl.
            if (!string.IsNullOrEmpty(description))
            {
                strSql += ",STRAIN_CONTROL_REMARKS";
            }
            strSql += ")" + "values(@id,@stime,@interval";
            if (!string.IsNullOrEmpty(description))
            {
                strSql += ",@remarks";
                parameters.Add(new SqlParameter("@remarks", description));
            }
            strSql += ")";
            try
            {
                Utility.WriteLog("InsertValueControl:" + strSql, Utility.LogLevel.Debug);
                SqlDataBaseHelper.Current.ExecuteNonQuery(strSql, parameters.ToArray());
                Utility.WriteLog("InsertValueControl Success!", Utility.LogLevel.Debug);
            }
            catch (System.Exception)
            { }
            return strId;
        }

        /// <summary>
        /// 更新采集控制表
        /// </summary>
        /// <param name="id">id,更新的位置</param>
        /// <param name="enddt">采集结束时间</param>
        /// <returns></returns>
        public static bool UpdataValueControl(string id, DateTime enddt)
        {
            // Only the end time changes. An id that matches no row still gives true, as the
            // affected-row count is not checked; false comes only from an exception.
            string strSql = "update RT_STRAIN_CONTROL set STRAIN_CONTROL_ETIME = @etime where STRAIN_CONTROL_ID = @id";
            SqlParameter[] parameters = new SqlParameter[]
            {
                new SqlParameter("@etime", enddt),
                new SqlParameter("@id", id ?? string.Empty)
            };
            try
            {
                Utility.WriteLog("UpdataValueControl:" + strSql, Utility.LogLevel.Debug);
                SqlDataBaseHelper.Current.ExecuteNonQuery(strSql, parameters);
                Utility.WriteLog("UpdataValueControl Success!", Utility.LogLevel.Debug);
            }
            catch (System.Exception)
            { return false; }   
            return true;
        }

        /// <summary>
        /// 插值数据采集表
        /// </summary>
        /// <param name="dt">DataTable生成器生成的DataTable，和数据库中的表结构要完全相同</param>
        public static void InsertValues(DataTable dt)
        {
            try
            {
                // The helper bulk-copies the rows into RT_STRAIN_DATA and skips an empty table; it
                // also logs and rethrows on failure, so one failure is logged twice before it
                // reaches the caller.
                SqlDataBaseHelper.Current.ExcuteSqlTable(dt, "RT_STRAIN_DATA");
            }
            catch (System.Exception ex)
            {
                Utility.WriteLog("插入数据采集表异常:" + ex.Message, Utility.LogLevel.Debug);
                throw;
            }
        }

        /// <summary>
        /// 获取数据采集表的架构
        /// </summary>
        /// <returns></returns>
        public static DataTable GetTableSchema()
        {
            // Gives an empty table whose column names, types and order mirror RT_STRAIN_DATA, for
            // the caller to fill and pass to InsertValues.
            DataTable dt = new DataTable();
            dt.Columns.AddRange(new DataColumn[] 
            { new DataColumn("STRAIN_DATA_ID",typeof(string)),
            new DataColumn("STRAIN_CONTROL_ID",typeof(string)),
            new DataColumn("TRANSDUCER_NUMBER",typeof(string)),
            new DataColumn("STRAIN_DATA_TIME",typeof(DateTime)),
            new DataColumn("STRAIN_DATA_VALUE",typeof(float)),
            new DataColumn("STRAIN_DATA_REMARKS",typeof(string)),
            new DataColumn("CREATE_DATE",typeof(DateTime)),
            new DataColumn("UPDATE_DATE",typeof(DateTime))});
            return dt;
        }
    }
}
