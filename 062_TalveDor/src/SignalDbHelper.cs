/*
 * Saves and reads monitoring data in SQL tables through SqlDataBaseHelper.Current. A Signal is
 * identified by its machine, channel and cell numbers, and ReadSignalId maps that triple to an
 * HT_Channel row id. The alarm, maximum and sample writers look that id up first and do nothing
 * when it is 0. SaveSignalInfo creates the channel row when it is missing. Readers return rows in
 * ascending time order, and the years 1900 and 9999 in a bound mean no limit. Every database call
 * is wrapped in a try block that logs any exception through Utility.WriteLog and then returns an
 * empty or zero result instead of rethrowing.
 */
#region Namespace referenced

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Algorithm;
using ObdeVio;

#endregion

namespace TalveDor
{
    /// <summary>
    /// 数据库访问帮助类
    /// </summary>
    public class SignalDbHelper
    {
        /// <summary>
        /// 根据信号读取数据库中的编号
        /// </summary>
        /// <param name="oSignal"></param>
        /// <returns></returns>
        private static int ReadSignalId(Signal oSignal)
        {
            int nMacId = oSignal.GetMachineID();
            int nChnId = oSignal.GetMacChnID();
            int nCellId = oSignal.GetMacCellID();

            int nID = 0;
            // Matches on all three numbers together, so two signals that differ only in cell id
            // map to different rows.
            String sQuery = " select Id from HT_Channel where MachineId = " + nMacId + " and MacChnId = " + nChnId + " and MacCellId = " + nCellId;

            try
            {
                object oRes = SqlDataBaseHelper.Current.ExecuteScalar(sQuery);
                // No matching row gives null and a NULL column gives DBNull. Both leave nID at 0,
                // which callers read as "not registered".
                if (oRes != null && oRes.GetType() != typeof(System.DBNull))
                {
                    nID = Convert.ToInt32(oRes);
                }
            }
            catch (Exception ex)
            {
                // A failed query is logged and the method still returns 0, so callers cannot tell
                // an error from a missing channel.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return nID;
        }

        /// <summary>
        /// 保存信号
        /// </summary>
        /// <param name="oSignal"></param>
        /// <returns></returns>
        public static int SaveSignalInfo(Signal oSignal)
        {
            int nMacId = oSignal.GetMachineID();
            int nChnId = oSignal.GetMacChnID();
            int nCellId = oSignal.GetMacCellID();

            // Reuses the existing row for this triple, so saving the same signal twice does not
            // add a second HT_Channel row.
            int nID = ReadSignalId(oSignal);
            if (nID != 0)
            {
                return nID;
            }

            try
            {
                String sQuery = " insert into HT_Channel(MachineId,MacChnId,MacCellId) values(" + nMacId + "," + nChnId + "," + nCellId + ")";
                // Both statements run in one batch, so scope_identity() returns the identity value
                // created by this insert. ExecuteScalar then hands back that new Id.
                sQuery += " select scope_identity()";

                object oRes = SqlDataBaseHelper.Current.ExecuteScalar(sQuery);

                // If the value cannot be converted, for example because it is DBNull, the
                // exception is caught below and the method returns 0.
                nID = Convert.ToInt32(oRes);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return nID;
        }

        /// <summary>
        /// 报警数据
        /// </summary>
        /// <param name="oSignal"></param>
        /// <param name="fltVal"></param>
        /// <param name="dtTime"></param>
        /// <param name="bIsDanger"></param>
        public static void SaveSignalAlData(Signal oSignal, float fltVal, DateTime dtTime, bool bIsDanger)
        {
            int nMacId = oSignal.GetMachineID();
            int nChnId = oSignal.GetMacChnID();
            int nCellId = oSignal.GetMacCellID();
            // Alarm rows are written only for signals that already have an HT_Channel row. Call
            // SaveSignalInfo first, or the alarm is silently skipped.
            int nID = ReadSignalId(oSignal);
            if (nID == 0)
            {
                return;
            }

            try
            {
                // The stored CAlType is 2 when bIsDanger is true and 1 otherwise.
                int nType = bIsDanger ? 2 : 1;
                 string sQuery = "insert into HT_AlarmData(ChlId,CAlVal,CAlTime,CAlType) values(" +
                                 " " +
                                 nID + "," +
                                 fltVal + ",'" +
                                 dtTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "', " +
                                 nType + ")";

                SqlDataBaseHelper.Current.ExecuteNonQuery(sQuery);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            
            return;
        }

        /// <summary>
        /// 报告期间最大值
        /// </summary>
        /// <param name="oSignal"></param>
        /// <param name="fltVal"></param>
        /// <param name="dtTime">如果最大值还在变化|dtTime应该是开始时间</param>
        public static void SaveSignalMaxData(Signal oSignal, float fltVal, DateTime dtTime)
        {
            int nMacId = oSignal.GetMachineID();
            int nChnId = oSignal.GetMacChnID();
            int nCellId = oSignal.GetMacCellID();
            int nID = ReadSignalId(oSignal);
            if (nID ==0)
            {
                return;
            }

            try
            {
                // Updates instead of inserting when this channel already has a row at the same millisecond
                // timestamp, so repeating a call with the same start time keeps the latest value.
                string sQuery = " if not exists (select * from HT_AlarmMaxData where ChlId = " + nID + " and CAlTime='" + dtTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                sQuery += " insert into HT_AlarmMaxData(ChlId,CAlVal,CAlTime) values(" + 
                    " " + 
                    nID + "," + 
                    fltVal + ",'" + 
                    dtTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "')";
                // The update is the else branch of the if not exists test, so it runs only when a
                // row already has this ChlId and this exact timestamp.
                sQuery += " else update HT_AlarmMaxData set CAlVal = @CAlVal where ChlId = @ChlId and CAlTime = @CAlTime";

                SqlParameter[] oParams = new SqlParameter[]
                {
                    new SqlParameter("@CAlVal", fltVal),
                    new SqlParameter("@ChlId", nID),
                    new SqlParameter("@CAlTime", dtTime.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                };

                SqlDataBaseHelper.Current.ExecuteNonQuery(sQuery, oParams);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return;
            
        }

        /// <summary>
        /// 采样数据
        /// </summary>
        /// <param name="oSignal"></param>
        /// <param name="fltAve"></param>
        /// <param name="fltVir"></param>
        /// <param name="fltMax"></param>
        /// <param name="fltMin"></param>
        /// <param name="dtTime"></param>
        public static void  SaveSignalSampleData(Signal oSignal, float fltAve, float fltVir, float fltMax, float fltMin, DateTime dtTime)
        {
            int nMacId = oSignal.GetMachineID();
            int nChnId = oSignal.GetMacChnID();
            int nCellId = oSignal.GetMacCellID();
            int nID = ReadSignalId(oSignal);
            if (nID == 0)
            {
                return;
            }

            try
            {
                // Timestamps are cut to whole seconds, so a second sample in the same second is
                // skipped rather than updated. For example, 12:00:00.200 and 12:00:00.800 both
                // become 12:00:00, and only the first of them is stored.
                string sQuery = " if not exists (select * from HT_SampleData where ChlId = " + nID + " and CTime='" + dtTime.ToString("yyyy-MM-dd HH:mm:ss") + "')";
                sQuery += " insert into HT_SampleData(ChlId,CAveVal,CVirVal,CMaxVal,CMinVal,CTime) values(" +
                    " " +
                    nID + "," +
                    fltAve + "," +
                    fltVir + "," +
                    fltMax + "," +
                    fltMin + ",'" +
                    dtTime.ToString("yyyy-MM-dd HH:mm:ss") + "')";

                SqlDataBaseHelper.Current.ExecuteNonQuery(sQuery);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
           
            
        }

        /// <summary>
        /// 保存模态数据
        /// </summary>
        /// <param name="dtTime"></param>
        /// <param name="fltFreque"></param>
        /// <param name="fltDampVal"></param>
        /// <param name="lstModeVibData"></param>
        public static void SaveModeData(DateTime dtTime, float fltFreque, float fltDampVal, List<ModeVibrData> lstModeVibData,int nDirect=0, int nRank=0)
        {
            // Mode data does not use HT_Channel. One parent HT_ModeData row is inserted, followed
            // by one HT_ModeVibr child row for each list entry.
            try
            {
                 string sQuery = " insert into HT_ModeData(CFreque,CDampVal,CTime,Direct,Rank) values(" +
                                 " " +
                                 fltFreque + "," +
                                 fltDampVal + ",'" +
                                 dtTime.ToString("yyyy-MM-dd HH:mm:ss") + "','" +
                                 nDirect+"','"+
                                 nRank+"')";
                // Returns the new HT_ModeData identity, which becomes MId for every child row.
                sQuery += " select scope_identity()";

                object oRes =  SqlDataBaseHelper.Current.ExecuteScalar(sQuery);
                // Without a parent id no child rows are written and the method returns.
                if (oRes == null || oRes.GetType() == typeof(System.DBNull))
                {
                    return;
                }

                int nId = Convert.ToInt32(oRes);

                // lstModeVibData must not be null. Iterating a null list throws, and that
                // exception is caught and logged after the parent row has already been inserted.
                foreach (ModeVibrData oMvData in lstModeVibData)
                {
                    int nPointId = oMvData.PointId;
                    string sDirect = oMvData.Direct;
                    float fltMag = oMvData.fltMag;
                    float fltPhase = oMvData.fltPhase;

                    sQuery = " insert into HT_ModeVibr(MId,PId,Direct,Mag,Phase) values(" +
                             nId + "," + 
                             nPointId + "," +
                             "@Direct," +
                             fltMag + "," +
                             fltPhase + ")";

                    // Direct travels as a parameter, and a null direction is stored as an empty
                    // string.
                    SqlParameter[] oParams = new SqlParameter[]
                    {
                        new SqlParameter("@Direct", sDirect ?? string.Empty)
                    };

                    SqlDataBaseHelper.Current.ExecuteNonQuery(sQuery, oParams);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 读取模态频率（该方向的同阶的频率在beginTime到endTime之间变化趋势）
        /// </summary>
        /// <param name="nDirect"></param>
        /// <param name="nRank"></param>
        /// <returns></returns>
        public static List<KeyValuePair<DateTime, float>> ReadModeFreque(int nDirect, int nRank)
        {
            // The sentinel dates 1900-01-01 and 9999-12-31 tell the main overload to add no time
            // condition, so every row for this direction and rank is returned.
            return ReadModeFreque(nDirect, nRank, new DateTime(1900, 1, 1), new DateTime(9999, 12, 31));
        }

        /// <summary>
        /// 读取模态频率
        /// </summary>
        /// <param name="nDirect"></param>
        /// <param name="nRank"></param>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        public static List<KeyValuePair<DateTime, float>> ReadModeFreque(int nDirect, int nRank, DateTime dtStart, DateTime dtEnd)
        {
            List<KeyValuePair<DateTime, float>> lstData = new List<KeyValuePair<DateTime, float>>();

            string sQuery = "select * from HT_ModeData where " +
                            "Direct = '" + nDirect + "' and " +
                            "Rank = '" + nRank + "' ";
            // Any dtStart whose year is 1900 drops the lower bound, not just January 1.
            if (dtStart.Year != 1900)
            {
                // Bounds are formatted to whole seconds, so milliseconds in dtStart or dtEnd are
                // ignored.
                sQuery = sQuery + " and CTime >= '" + dtStart.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            if (dtEnd.Year != 9999)
            {
                sQuery = sQuery + " and CTime <= '" + dtEnd.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            sQuery = sQuery +" order by CTime asc";
            try
            {
                DataSet oDs = SqlDataBaseHelper.Current.ExecuteDataSet(sQuery);
                // Each row becomes a (CTime, CFreque) pair, in the order given by the ORDER BY
                // clause.
                foreach (DataRow dr in oDs.Tables[0].Rows)
                {
                    DateTime dt = Convert.ToDateTime(dr["CTime"]);
                    float fltFreque = Convert.ToSingle(dr["CFreque"]);
                    KeyValuePair<DateTime, float> kv = new KeyValuePair<DateTime, float>(dt, fltFreque);
                    lstData.Add(kv);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return lstData;
        }

        /// <summary>
        /// 读取所有信号
        /// </summary>
        /// <returns></returns>
        public static List<SignalInfo> ReadAllSignal()
        {
            // The list is created before the query, so a failure still returns an empty list
            // rather than null.
            List<SignalInfo> lstSignalInfo = new List<SignalInfo>(); ;

            try
            {
                string sQuery = "select * from HT_Channel";
                DataSet oDs = SqlDataBaseHelper.Current.ExecuteDataSet(sQuery);
                foreach(DataRow dr in oDs.Tables[0].Rows)
                {
                    SignalInfo oSiginfo = new SignalInfo();

                    // Each HT_Channel row is copied column for column into a SignalInfo. Id is the
                    // value that the Read*Data methods take as nId.
                    int nId = Convert.ToInt32(dr["Id"]);
                    int nMacId = Convert.ToInt32(dr["MachineId"]);
                    int nChnId = Convert.ToInt32(dr["MacChnId"]);
                    int nCellId = Convert.ToInt32(dr["MacCellId"]);

                    oSiginfo.Id = nId;
                    oSiginfo.MacId = nMacId;
                    oSiginfo.ChnId = nChnId;
                    oSiginfo.CellId = nCellId;

                    lstSignalInfo.Add(oSiginfo);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }


            return lstSignalInfo;
        }

        /// <summary>
        /// 读取某个信号在所有时间的数据
        /// </summary>
        /// <param name="nId"></param>
        /// <returns></returns>
        public static List<KeyValuePair<DateTime, float>> ReadSignalAlData(int nId)
        {
            // Uses the same sentinel dates as ReadModeFreque to return all alarms for the channel.
            return ReadSignalAlData(nId, new DateTime(1900, 1, 1), new DateTime(9999, 12, 31));
        }

        /// <summary>
        /// 读取某个信号在一段时间内的报警数据
        /// </summary>
        /// <param name="nId"></param>
        /// <returns></returns>
        public static List<KeyValuePair<DateTime, float>> ReadSignalAlData(int nId, DateTime dtStart, DateTime dtEnd)
        {
            List<KeyValuePair<DateTime, float>> lstData = new List<KeyValuePair<DateTime, float>>();

            // nId is the HT_Channel Id, the value ReadSignalId returns, not a machine or channel
            // number.
            string sQuery = "select * from HT_AlarmData where ChlId = " + nId + " ";
            if (dtStart.Year != 1900)
            {
                sQuery = sQuery + " and CAlTime >= '" + dtStart.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            if (dtEnd.Year != 9999)
            {
                sQuery = sQuery + " and CAlTime <= '" + dtEnd.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            sQuery = sQuery + " order by CAlTime asc";

            try
            {
                DataSet oDs = SqlDataBaseHelper.Current.ExecuteDataSet(sQuery);
                foreach (DataRow dr in oDs.Tables[0].Rows)
                {
                    DateTime dt = Convert.ToDateTime(dr["CAlTime"]);
                    float fltVal = Convert.ToSingle(dr["CAlVal"]);
                    KeyValuePair<DateTime, float> kv = new KeyValuePair<DateTime, float>(dt, fltVal);
                    lstData.Add(kv);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return lstData;
        }

        /// <summary>
        /// 读取某个信号在整个时间采样数据
        /// </summary>
        /// <param name="nId"></param>
        /// <returns></returns>
        public static List<SampleCharacter> ReadSampleCharacter(int nId)
        {
            // Uses the sentinel dates to return every sample row for the channel.
            return ReadSampleCharacter(nId, new DateTime(1900, 1, 1), new DateTime(9999, 12, 31));
        }

        /// <summary>
        /// 读取某个信号在一段时间的采样特征
        /// </summary>
        /// <param name="nId"></param>
        /// <returns></returns>
        public static List<SampleCharacter> ReadSampleCharacter(int nId, DateTime dtStart, DateTime dtEnd)
        {
            List<SampleCharacter> lstData = new List<SampleCharacter>();

            string sQuery = "select * from HT_SampleData where ChlId = " + nId + " ";
            if (dtStart.Year != 1900)
            {
                sQuery = sQuery + " and CTime >= '" + dtStart.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            if (dtEnd.Year!=9999)
            {
                sQuery = sQuery + " and CTime <= '" + dtEnd.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
             sQuery = sQuery +" order by CTime asc";

            try
            {
                DataSet oDs = SqlDataBaseHelper.Current.ExecuteDataSet(sQuery);
                foreach (DataRow dr in oDs.Tables[0].Rows)
                {
                    // The CAveVal, CVirVal, CMaxVal and CMinVal columns map onto fltAve, fltVir,
                    // fltMax and fltMin.
                    float fltAve = Convert.ToSingle(dr["CAveVal"]);
                    float fltVir = Convert.ToSingle(dr["CVirVal"]);
                    float fltMax = Convert.ToSingle(dr["CMaxVal"]);
                    float fltMin = Convert.ToSingle(dr["CMinVal"]);
                    DateTime dtTime = Convert.ToDateTime(dr["CTime"]);
                    SampleCharacter oCharacter = new SampleCharacter();
                    oCharacter.fltAve = fltAve;
                    oCharacter.fltVir = fltVir;
                    oCharacter.fltMax = fltMax;
                    oCharacter.fltMin = fltMin;
                    oCharacter.DtTime = dtTime;
                    lstData.Add(oCharacter);
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

            return lstData;
        }
        /// <summary>
        /// 保存短信信息
        /// </summary>
        /// <param name="sGroupId"></param>
        /// <param name="OperId"></param>
        /// <param name="sMobile"></param>
        /// <param name="dtCreate"></param>
        /// <param name="sContent"></param>
        /// <param name="nFlag"></param>
        /// <param name="nSendCount"></param>
        /// <param name="dtSendTime"></param>
        /// <param name="nSmsType"></param>
        public static void SaveMsgContent(string sGroupId, string OperId, string sMobile, DateTime dtCreate, string sContent, int nFlag, int nSendCount, DateTime dtSendTime,int nSmsType)
        {
            //生产ID
            Guid guidSendContentId = Guid.NewGuid();
            // Each message gets a freshly generated GUID string as its msg_id.
            string sSendContentId = guidSendContentId.ToString();

            // Commas in the mobile list become semicolons, so "a,b" is stored as "a;b". sMobile
            // must not be null, because this Replace runs outside the try block.
            sMobile = sMobile.Replace(",", ";");
            
            string sSql = "insert into inf_short_msg(msg_id,group_id,oper_id,mobile,create_date,content,send_flag,send_count,send_date,sms_type) values";
            sSql += "('" + sSendContentId + "',@GroupId,@OperId,@Mobile,'" + dtCreate.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            // Flag and SMS type are written as quoted literals, while send count is written
            // unquoted.
            sSql += ",@Content,'" + nFlag + "'," + nSendCount + ",'" + dtSendTime.ToString("yyyy-MM-dd HH:mm:ss") + "','" + nSmsType + "')";

            SqlParameter[] oParams = new SqlParameter[]
            {
                new SqlParameter("@GroupId", sGroupId ?? string.Empty),
                new SqlParameter("@OperId", OperId ?? string.Empty),
                new SqlParameter("@Mobile", sMobile),
                new SqlParameter("@Content", sContent ?? string.Empty)
            };
            
            try
            {
                // The insert returns no row, so the result of ExecuteScalar is not used.
                SqlDataBaseHelper.Current.ExecuteScalar(sSql, oParams);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 保存频谱数据
        /// </summary>
        /// <param name="osignals">Signal类型的集合</param>
        /// <param name="saveData">频谱幅值</param>
        /// <param name="timeStamp"></param>
        public static void SaveFreqData(List<Signal> osignals, List<float> saveData, DateTime timeStamp, string tableName)
        {
            //创建表头
            string sql = "insert into " + tableName + "(timeStamp,";

            Signal oSignal;
            // Column names come from the signals in list order, and the values below are appended
            // in saveData order. The two lists must therefore have the same length and matching
            // order.
            for (int signalIndex = 0; signalIndex < osignals.Count; signalIndex++)
            {
                oSignal = osignals[signalIndex];
                sql = sql + SignalNameConversion(oSignal) + ",";
            }

            // Removes the trailing comma. For signals A-1 and B-2 the header becomes insert into
            // T(timeStamp,A_1,B_2.
            sql = sql.Remove(sql.Length - 1);
            // The timestamp is written as text containing Chinese date characters. This fits the
            // varchar(100) timeStamp column that CreateTable defines.
            sql = sql + ") values ('" + timeStamp.ToString("yyyy年MM月dd日HH时mm分ss.fff秒") + "',";

            //插入数据
            foreach (float element in saveData)
            {
                float valueTemp = (float)element;
                // Continuing the example, values 0.5 and 1.2 give values ('…',0.5,1.2 before the
                // final parenthesis is added.
                sql = sql + valueTemp.ToString() + ",";
            }

            sql = sql.Remove(sql.Length - 1);
            sql += ")";

            try
            {
                SqlDataBaseHelper.Current.ExecuteDataBaseQuery(sql);
            }
            catch (Exception ex)
            {
                // The generated SQL is appended to the log entry so that the failing statement can
                // be seen.
                Utility.WriteLog(ex.Message +ex.StackTrace+ sql, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 信号命名转换：将通道名中的“-”改为“_”
        /// </summary>
        /// <param name="siganl"></param>
        /// <returns></returns>
        private static string SignalNameConversion(Signal siganl)
        {
            string signalname = siganl.GetName();
            // Replaces every hyphen, so A-1-x becomes A_1_x. The result matches the column names
            // used when SaveFreqData builds its header.
            signalname = signalname.Replace('-', '_');

            return signalname;
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        /// <param name="tabHead"></param>
        /// <param name="m_strEquipToTblHeaderName"></param>
        public static void CreateTable(string tabHead, string m_strEquipToTblHeaderName)
        {
            //构建SQL语句
            //如果存在该表，则先删除
            string strSql = "if exists (select * from sysobjects where name = '" + m_strEquipToTblHeaderName + "'and xtype = 'U') " +
                            " begin drop table " + m_strEquipToTblHeaderName + " end " +
                            "create table " + m_strEquipToTblHeaderName + " (id bigint not null identity (1,1) primary key,timeStamp  varChar(100)," + tabHead + ")";

            try
            {
                SqlDataBaseHelper.Current.ExecuteNonQuery(strSql);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace+strSql, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 清空数据库中的部分数据
        /// </summary>
        /// <param name="m_strEquipToTblHeaderName"></param>
        /// <param name="count"></param>
        public static void CleanBridgeTable(string m_strEquipToTblHeaderName, int count)
        {
            // Deletes the count rows with the smallest ids, which are the oldest inserts because
            // id is an identity column. For example, count 100 removes ids 1 to 100 of a fresh
            // table, and count 0 deletes nothing.
            string strSql =
                "delete from " + m_strEquipToTblHeaderName + " where id in(select top " + count + " id from " +
                m_strEquipToTblHeaderName + " order by id)";
            try
            {
                SqlDataBaseHelper.Current.ExecuteNonQuery(strSql);
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace + strSql, Utility.LogLevel.Error);
            }
        }
    }
}
