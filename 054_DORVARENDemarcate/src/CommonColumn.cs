/*
 * Keeps an ordered list of grid column descriptors, each holding a column name, a use flag and an
 * inside flag. Add appends a descriptor with the given flags. GetUseColumn returns a new list of
 * the descriptors whose use flag is set, in the order they were added. FindCommonColumn returns
 * the first descriptor whose name matches exactly, or null if none does. Duplicate names are
 * accepted, so a lookup only finds the earliest one.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// DataGrid通用通用列
    /// </summary>
   public class CommonColumn
    {
       public string m_ColumnName = null;//列名
       public bool m_bUse=true;//是否使用
       public bool m_bInside=false;//是否为内部使用
       public CommonColumn(string columnName)
       {
           m_ColumnName = columnName;
       }
    }

   /// <summary>
   /// DataGrid通用列管理
   /// </summary>
   public class CommonColumnMgr
   {
       public List<CommonColumn> m_lstCommonColumn = null;

       public CommonColumnMgr()
       {
           m_lstCommonColumn = new List<CommonColumn>();
       }

       /// <summary>
       /// 添加通用列
       /// </summary>
       /// <param name="columnName">列名</param>
       /// <param name="bUse">是否使用该列</param>
       public void Add(string columnName,bool bUse=true,bool bInside=false)
       {
           CommonColumn commonColumn = new CommonColumn(columnName);
           commonColumn.m_bUse = bUse;
           commonColumn.m_bInside = bInside;
           m_lstCommonColumn.Add(commonColumn);
       }

       /// <summary>
       /// 获取要使用的通用列
       /// </summary>
       /// <returns></returns>
       public List<CommonColumn> GetUseColumn()
       {
           // Only m_bUse is tested, so a column marked as inside but also as used is still
           // returned.
           List<CommonColumn> lstcc=m_lstCommonColumn.Where(s => s.m_bUse == true).ToList();
           if (lstcc == null) lstcc = new List<CommonColumn>();
           return lstcc;
       }

       /// <summary>
       /// 查找指定列名的通用列对象
       /// </summary>
       /// <param name="columnName">列名</param>
       /// <returns></returns>
       public CommonColumn FindCommonColumn(string columnName)
       {
           CommonColumn column = m_lstCommonColumn.Where(s => s.m_ColumnName == columnName).FirstOrDefault();
           return column;
       }
   }
}
