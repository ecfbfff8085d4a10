/*
 * Holds one toolbar menu's state: a Menu entry plus a list of lists of DHControlInfo entries,
 * scanned in nested loops for lookup and selection. Every search walks the outer list in index
 * order and each inner list in index order, and returns the first entry that matches, so list
 * order decides which entry wins when two match. SelectShowControl relies on ResetSelectStatus,
 * and GetLastSelectInfo reads the IsSelected flags those two leave behind. ResetToolButtons clears
 * the ToolBarControl links that GetChildControl hands out. Only the entries inside ControlsID are
 * searched; the Menu entry is touched by ResetToolButtons alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Runtime.CompilerServices;


namespace Algorithm
{
    /// <summary>
    /// 按钮工具栏信息
    /// </summary>
    public class MenuInfo
    {
        /// <summary>
        /// 菜单信息
        /// </summary>
        public DHControlInfo Menu
        {
            // NoInlining tells the JIT to keep this accessor as a separate call rather than inline
            // it; the same holds for every accessor and method marked this way below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 控件ID集合
        /// 保存只有两级：List<当前级，List<子级>>
        /// 如果有三级及三级以上，
        /// 在list中：List<相对于父级的子级，当前级，List>
        /// </summary>
        public List<List<DHControlInfo>> ControlsID
        {
            // The outer list is never null after the constructor, but each inner list is read
            // without a null check, so a null inner list makes every scanning method throw.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 是否默认选中显示
        /// </summary>
        public bool IsDefault
        {
            // Not set in the constructor, so it starts as false.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 是否显示标示
        /// </summary>
        public bool IsShow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuInfo()
        {
            // Menu and ControlsID are created here so the loops and ResetToolButtons can run at
            // once without null checks; an empty ControlsID makes every search return false or
            // null.
            Menu = new DHControlInfo();
            ControlsID = new List<List<DHControlInfo>>();
            IsShow = true;
        }

        /// <summary>
        /// 重置ID列表中控件为未创建
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetToolButtons()
        {
            //遍历菜单数组
            for(int menu = 0; menu < ControlsID.Count; menu++)
            {
                // Only ToolBarControl is cleared; CmdID, IsSelected and the list layout stay, so
                // the same entries can be bound to newly created controls.
                for(int control = 0; control < ControlsID[menu].Count; control++)
                {
                    //重置为空
                    ControlsID[menu][control].ToolBarControl = null;
                }                
            }
            //Menu信息初始化
            Menu.ToolBarControl = null;
        }


        /// <summary>
        /// 选择指定的控件工具栏,将对应Ribbon控件设为选中状态
        /// 同时将同级的Ribbon控件设为未选中状态
        /// </summary>
        /// <param name="cmdID">控件CmdID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectShowControl(string cmdID)
        {
            //遍历菜单数组
            for(int level = 0; level < ControlsID.Count; level++)
            {
                // Matching uses string ==, an ordinal comparison that is case-sensitive, and a
                // null cmdID matches entries whose CmdID is also null. If nothing matches, no flag
                // changes and any earlier selection stays.
                for(int child = 0; child < ControlsID[level].Count; child++)
                {
                    DHControlInfo temp = ControlsID[level][child];
                    // Clearing every flag before setting this one leaves exactly one selected
                    // entry among all levels, not only among siblings, e.g. selecting "B" after
                    // "A" unselects "A".
                    if(temp.CmdID == cmdID)
                    {
                        //装该同级控件重置为未选中状态
                        ResetSelectStatus();
                        
                        //将选中的控件工具栏设为选中状态
                        temp.IsSelected = true;
                        
                        // This leaves only the inner loop; later levels are still scanned, and a
                        // match there clears all flags again, so the last match in scan order ends
                        // up selected.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 重置控件的选中状态，全部设置为未选中
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetSelectStatus()
        {
            //遍历菜单数组
            for(int level = 0; level < ControlsID.Count; level++)
            {
                for(int child = 0; child < ControlsID[level].Count; child++)
                {
                    // The Menu entry's IsSelected is not touched here.
                    ControlsID[level][child].IsSelected = false;
                }
            }
        }

        /// <summary>
        /// 判断控件信息是否已经存在
        /// </summary>
        /// <param name="cmdID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistControl(string cmdID)
        {
            //遍历菜单数组
            for (int level = 0; level < ControlsID.Count; level++)
            {
                for (int child = 0; child < ControlsID[level].Count; child++)
                {
                    DHControlInfo temp = ControlsID[level][child];
                    // Returns on the first match, so duplicates in later levels are never reached.
                    if (temp.CmdID == cmdID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 根据CMDID查找对应的控件
        /// </summary>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Control GetChildControl(string cmdId)
        {
            // A null result covers two cases: no entry has this CmdID, or the entry exists but its
            // ToolBarControl is null, for example after ResetToolButtons.
            DHControlInfo controlInfo = GetChildControlInfo(cmdId);

            if (controlInfo != null)
            {
                return controlInfo.ToolBarControl;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据CMDID查找对应的控件信息DHControlInfo
        /// </summary>
        /// <param name="cmdID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHControlInfo GetChildControlInfo(string cmdID)
        {
            //遍历菜单数组
            for (int level = 0; level < ControlsID.Count; level++)
            {
                for (int child = 0; child < ControlsID[level].Count; child++)
                {
                    // The lookup gives the same result as IsExistControl's scan but returns the
                    // entry itself: the first match by level, then by child index.
                    DHControlInfo temp = null;

                    //找到的话，返回对应的控件
                    if (ControlsID[level][child].CmdID == cmdID)
                    {
                        temp = ControlsID[level][child];
                    }
                    else
                    {
                        continue;
                    }
                    return temp;
                }
            }
            //没有找到返回null
            return null;
        }

        /// <summary>
        /// 获取第一个插件类型菜单
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHControlInfo GetFirstPluginControlInfo()
        {
            //遍历菜单数组
            for (int level = 0; level < ControlsID.Count; level++)
            {
                for (int child = 0; child < ControlsID[level].Count; child++)
                {
                    DHControlInfo temp = null;

                    //找到的话，返回对应的控件
                    if (ControlsID[level][child].IsPlugin)
                    {
                        temp = ControlsID[level][child];
                        return temp;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            //没有找到返回null
            return null;
        }

        /// <summary>
        /// 获取对应插件的控件信息
        /// </summary>
        /// <param name="pluginGuid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHControlInfo GetControlInfoByPluginGuid(string pluginGuid)
        {
            //遍历菜单数组
            for (int level = 0; level < ControlsID.Count; level++)
            {
                for (int child = 0; child < ControlsID[level].Count; child++)
                {
                    DHControlInfo temp = null;

                    temp = ControlsID[level][child];

                    // IsPlugin is checked first, so an entry that is not a plugin is skipped even
                    // if its PlugGuid equals pluginGuid.
                    if (temp.IsPlugin && temp.PlugGuid == pluginGuid)
                    {
                        return temp;
                    }

                }
            }
            //没有找到返回null
            return null;
        }

        /// <summary>
        /// 获取最后被选中的控件信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHControlInfo GetLastSelectInfo()
        {
            for (int level = 0; level < ControlsID.Count; level++)
            {
                for (int child = 0; child < ControlsID[level].Count; child++)
                {
                    // This returns the first selected entry in scan order; when selection goes
                    // only through SelectShowControl there is at most one, so that is the one
                    // picked most recently.
                    DHControlInfo temp = ControlsID[level][child];
                    //找到的话，返回对应的控件
                    if (temp.IsSelected)
                    {
                        return temp;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            //没有找到返回null
            return null;
        }

        /// <summary>
        /// 获取第一个存在的控件信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHControlInfo FindFirstExistControlInfo()
        {
            for (int level = 0; level < ControlsID.Count; level++)
            {
                for (int child = 0; child < ControlsID[level].Count; child++)
                {
                    DHControlInfo temp = ControlsID[level][child];
                    // IsExistUserControl is read as stored; this method does not set it, so the
                    // result follows whatever last set those flags.
                    if (temp.IsExistUserControl)
                    {
                        return temp;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            //没有找到返回null
            return null;
        }
    }
}
