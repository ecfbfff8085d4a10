/*
 * Builds an input SqlParameter in one call from a name, DbType, size and value.
 */
#region Namespace referenced

using System.Data;
using System.Data.SqlClient;

#endregion

namespace TalveDor
{
    /// <summary>
    /// Stateless helper. Setting DbType also sets the parameter's matching SqlDbType, and Size caps
    /// the length sent for variable-length values.
    /// </summary>
    public class SqlParameterHelper
    {
        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="dbType">数据类型</param>
        /// <param name="size">数据长度</param>
        /// <param name="value">数据</param>
        /// <returns></returns>
        public static SqlParameter CreateParameter(string parameterName, DbType dbType, int size, object value)
        {
            SqlParameter parameter = new SqlParameter();

            parameter.ParameterName = parameterName;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Size = size;
            parameter.Value = value;
            return parameter;
        }
    }
}
