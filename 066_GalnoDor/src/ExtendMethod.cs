/*
 * Extension helpers over the TreeItemData tree. They search nodes by GuidKey, expand whole
 * subtrees, collect nodes of one TreeItemType, set Machine-node check marks from their children,
 * count visible rows above a node and take a range of siblings. The static constructor reads the
 * hardware INI once, and the flag it sets decides whether Expand may open Machine nodes and Group
 * nodes under the fixed-name parent. The public Find scans the top level and recurses through the
 * private Find. ResetTreeNodeCheckedStatus gathers Machine nodes through GetData and FindNodes.
 * GetLevelCount climbs the Parent chain and calls GetChildNodeCount on each earlier sibling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using ObdeVio;

namespace GalnoDor
{
    public static class ExtendMethod
    {
        /// <summary>
        /// The initial true is always overwritten by the static constructor. The flag ends up true
        /// only when ExportMachineNode reads exactly 1; a missing key reads as 0 and gives false.
        /// </summary>
        private static bool m_bExportMachineNode = true;
        static ExtendMethod()
        {
            CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            m_bExportMachineNode = iniFile.ReadInt("SystemParameter", "ExportMachineNode", 0) == 1;
        }
        #region IConsoleManagerController.Find

        /// <summary>
        /// Depth-first worker that adds each match to the shared list. Because the list is shared
        /// across recursion levels, a needOnlyOne scan stops at this level as soon as any level has
        /// produced a match.
        /// </summary>
        private static void Find(Collection<TreeItemData> collection, object item, List<object> list, bool needOnlyOne)
        {
            foreach (TreeItemData data in collection)
            {
                // item is an object compared with the string GuidKey, so a string item matches by
                // value.
                if (item.Equals(data.GuidKey))
                {
                    list.Add(data);
                }
                if (needOnlyOne && list.Count > 0)
                {
                    break;
                }
                if (data.Items != null)
                {
                    Find(data.Items, item, list, needOnlyOne);
                }
            }
        }

        /// <summary>
        /// Returns an empty array when item or collection is null, and skips null top-level
        /// entries. With ischild false, only the top level is searched. With needOnlyOne, the first
        /// top-level match stops the scan before its children are searched. Otherwise matches come
        /// out in pre-order; for example, two top-level nodes sharing a key give the first node,
        /// its matching descendants, then the second node.
        /// </summary>
        public static object[] Find(this Collection<TreeItemData> collection, object item, bool ischild, bool needOnlyOne = true)
        {
            List<object> list = new List<object>();
            if (item == null || collection == null)
            {
                return list.ToArray();
            }
            foreach (TreeItemData data in collection)
            {
                if (data != null)
                {
                    if (item.Equals(data.GuidKey))
                    {
                        list.Add(data);
                        if (needOnlyOne)
                        {
                            break;
                        }
                    }
                    // Recursion runs after the match test, so when needOnlyOne is false a matching
                    // node's descendants are searched as well.
                    if (ischild && data.Items != null)
                    {
                        Find(data.Items, item, list, needOnlyOne);
                    }
                }
            }
            return list.ToArray();
        }
        #endregion IConsoleManagerController.Find

        /// <summary>
        /// Applies Expand to this node, then recurses pre-order into every descendant. isForce
        /// overrides the INI flag for held-back nodes, while collapsing (isExpand false) closes
        /// every node in the subtree.
        /// </summary>
        public static void ExpandSub(this TreeItemData treeItemData, bool isExpand = true, bool isForce = false)
        {
            if (treeItemData != null)
            {
                //展开根结点
                treeItemData.Expand(isExpand, isForce);

                if (treeItemData.Items != null)
                {
                    for (int i = 0; i < treeItemData.Items.Count; i++)
                    {
                        TreeItemData currentTreeData = treeItemData.Items[i];
                        currentTreeData.ExpandSub(isExpand,isForce);
                    }

                }
            }
        }


        /// <summary>
        /// Machine nodes, and Group nodes whose parent has the fixed name, open only when the INI
        /// flag or isForce is set; all other nodes open unconditionally. A held-back node keeps its
        /// current IsExpand value and is not forced closed.
        /// </summary>
        private static void Expand(this TreeItemData itemData, bool isExpand, bool isForce)
        {
            if (isExpand)
            {
                if ((itemData.NodeType == TreeItemType.Machine) || (itemData.NodeType == TreeItemType.Group && itemData.Parent != null&&itemData.Parent.Name == "信号处理"))
                {
                    if (m_bExportMachineNode || isForce)
                        itemData.IsExpand = true;
                }
                else
                    itemData.IsExpand = true;
            }
            else
            {
                itemData.IsExpand = false;
            }
        }

        /// <summary>
        /// Every Machine node at any depth becomes checked when all its children are checked or at
        /// least maxLineCount are. For example, with 5 children and 3 checked, maxLineCount 3 gives
        /// checked and 4 gives unchecked. A Machine node with no children keeps pointAll true and
        /// is checked.
        /// </summary>
        public static void ResetTreeNodeCheckedStatus(this ObservableCollection<TreeItemData> TreeItemDataList, int maxLineCount)
        {
            if (TreeItemDataList == null || TreeItemDataList.Count == 0)
            {
                return;
            }

            // GetData walks the whole tree from these roots, so nested Machine nodes are included,
            // not just top-level ones.
            List<TreeItemData> MachineNodeItemDataList = TreeItemDataList.ToList().GetData(TreeItemType.Machine);
            foreach (TreeItemData Item in MachineNodeItemDataList)
            {
                bool pointAll = true;
                int cunt = 0;
                foreach (TreeItemData subItem in Item.Items)
                {
                    if (subItem.IsChecked)
                    {
                        cunt++;
                    }
                    else
                    {
                        pointAll = false;
                    }
                }

                if (pointAll || cunt >= maxLineCount)
                {
                    Item.IsChecked = true;
                }
                else
                {
                    Item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Pre-order collection that includes the root items themselves; a null list gives an empty
        /// result.
        /// </summary>
        public static List<TreeItemData> GetData(this List<TreeItemData> lstData, TreeItemType m_Type)
        {
            List<TreeItemData> returnList = new List<TreeItemData>();
            if (lstData != null)
            {
                foreach (TreeItemData itemData in lstData)
                {
                    FindNodes(itemData, m_Type, returnList);
                }
            }
            return returnList;
        }


        /// <summary>
        /// The walk continues below a match, so a node of the wanted type nested inside another of
        /// the same type is also collected.
        /// </summary>
        private static void FindNodes(TreeItemData itemData, TreeItemType m_Type, List<TreeItemData> lstNode)
        {
            if (itemData != null)
            {

                if (itemData.NodeType == m_Type)
                {
                    lstNode.Add(itemData);
                }
                if (itemData.Items != null && itemData.Items.Count > 0)
                {
                    foreach (TreeItemData childData in itemData.Items)
                    {
                        FindNodes(childData, m_Type, lstNode);
                    }
                }
                  
            }
                
        }


        /// <summary>
        /// Adds this node's 1-based row position within its root's subtree to levelCount, so the
        /// caller must start levelCount at 0. The count is 1 for the node, plus its earlier
        /// siblings, plus their expanded descendants, repeated at each parent up to the root.
        /// Example: root R has an expanded child A with 2 children, then B. For B the sum is 1 + 1
        /// + 2 + 1 = 5 (rows R, A, A1, A2, B).
        /// </summary>
        public static void GetLevelCount(this TreeItemData itemData, ref int levelCount)
        {
            levelCount += 1;
            TreeItemData parent = itemData.Parent;
            if (parent != null && parent.Items!=null&&parent.Items.Count>0)
            {
                int index = parent.Items.IndexOf(itemData);
                levelCount += index;
                for (int i = 0; i < index; i++)
                {
                    TreeItemData subData = parent.Items[i];
                    subData.GetChildNodeCount(ref levelCount);
                }
                parent.GetLevelCount(ref levelCount);
            }
        }


        /// <summary>
        /// A collapsed node adds nothing below itself, even when its descendants are marked
        /// expanded, so only rows the tree would show are counted.
        /// </summary>
        public static void GetChildNodeCount(this TreeItemData itemData, ref int count)
        {
            if (itemData.IsExpand&&itemData.Items != null && itemData.Items.Count > 0)
            {
                count += itemData.Items.Count;
                foreach (TreeItemData subItemData in itemData.Items)
                {
                    subItemData.GetChildNodeCount(ref count);
                }
            }
        }

        /// <summary>
        /// Returns a new collection holding the same node references; a null or empty input gives
        /// an empty collection.
        /// </summary>
        public static ObservableCollection<object> TreeItemDatasToObjects(this ObservableCollection<TreeItemData> lstData)
        {
            ObservableCollection<object> retltObjs = new ObservableCollection<object>();
            if (lstData != null && lstData.Count > 0)
            {
                foreach (TreeItemData itemData in lstData)
                {
                    retltObjs.Add(itemData);
                }
            }
            return retltObjs;
        }

        //获取两个节点的中间兄弟节点（包括自己和两个节点）
        public static List<TreeItemData> GetMiddleItems(this TreeItemData item1,TreeItemData item2)
        {
            // Returns the inclusive run of siblings between item1 and item2, in either order.
            // Indices 4 and 1 are swapped to give items 1 through 4, four nodes. Different or null
            // parents, or the same item twice, give an empty list.
            List<TreeItemData> list = new List<TreeItemData>();
            TreeItemData item1Parent = item1.Parent;
            TreeItemData item2Parent = item2.Parent;
            if (item1Parent != null && item2Parent != null && item1Parent == item2Parent)
            {
                ObservableCollection<TreeItemData> items = item1Parent.Items;
                if (items !=null && items.Count>0)
                {
                    int index1 = items.IndexOf(item1);
                    int index2 = items.IndexOf(item2);
                    if (index1 != index2)
                    {
                        if (index1 > index2)
                        {
                            int temp = index1;
                            index1 = index2;
                            index2 = temp;
                        }
                        for (int i = index1; i <= index2; i++)
                        {
                            list.Add(items[i]);
                        }
                    }
                }
            }
            return list;
        }
    }
}
