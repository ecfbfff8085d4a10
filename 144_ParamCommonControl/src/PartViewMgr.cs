/*
 * Manages an ordered list of parameter views that share one scroll viewer, an add button, a remove
 * button and a combo box. Refresh refreshes every view, puts the first view reporting visible into
 * the scroll viewer, and then sets the buttons from that same view. GetUsingControl returns the
 * displayed view's add/remove interface so that button actions can reach it. SetParam, Refresh and
 * Dispose are passed on to the views in the order they were added.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Common;
using System.Windows;

namespace ParamCommonControl
{
    class PartViewMgr
    {
        /// <summary>
        /// Order matters: the first view whose GetVisibility returns true is the one displayed and
        /// the one that drives the buttons.
        /// </summary>
        private List<IParamView> m_lstParamView;

        private ScrollViewer m_ScrollViewer;
        private Button m_AddButton;
        private Button m_RemoveButton;
        private ComboBox m_ComboBox;
        public PartViewMgr(ScrollViewer scrollViewer,
            Button addButton,Button removeButton, ComboBox cmbBox)
        {
            this.m_lstParamView = new List<IParamView>();
            this.m_ScrollViewer = scrollViewer;
            this.m_AddButton = addButton;
            this.m_RemoveButton = removeButton;
            this.m_ComboBox = cmbBox;

        }

        public List<IParamView> GetViews()
        {
            return m_lstParamView;
        }

        public void Add(IParamView iParamView)
        {
            m_lstParamView.Add(iParamView);
        }

        public void SetParam(IMainController mainController)
        {
            foreach (IParamView paramView in m_lstParamView)
            {
                paramView.SetParam(mainController);
            }
        }

        public void Refresh()
        {
            foreach (IParamView paramView in m_lstParamView)
            {
                paramView.Refresh();
            }
            ResetScrollViewContent();
            ResetAddRemoveButtonStatus();
        }

        /// <summary>
        /// 刷新查看界面
        /// </summary>
        private void ResetScrollViewContent()
        {
            // The content is cleared first, so the viewer ends up empty when no view is visible.
            m_ScrollViewer.Content = null;
            IParamView findParmaView = null;
            foreach (IParamView paramView in m_lstParamView)
            {
                if (paramView.GetVisibility())
                {
                    findParmaView = paramView;
                    break;
                }
            }
            if (findParmaView != null)
            {
                m_ScrollViewer.Content = findParmaView;
            }
        }

        /// <summary>
        /// 增添按钮与移除按钮的显示 与状态
        /// </summary>
        public void ResetAddRemoveButtonStatus()
        {
            // Both buttons start hidden and disabled. If the first visible view does not implement
            // IAddRmoveButton, they stay that way.
            m_AddButton.Visibility = System.Windows.Visibility.Collapsed;
            m_AddButton.IsEnabled = false;
            m_RemoveButton.Visibility = System.Windows.Visibility.Collapsed;
            m_RemoveButton.IsEnabled = false;

            IAddRmoveButton isAddRemoveButton = null;
            foreach (IParamView paramView in m_lstParamView)
            {
                if (paramView.GetVisibility())
                {
                    if (paramView is IAddRmoveButton)
                    { 
                        isAddRemoveButton = paramView as IAddRmoveButton;
                        m_AddButton.Visibility = System.Windows.Visibility.Visible;
                        // The enabled states come from the view. For the IO output view, Add
                        // depends on free output signals and Remove on the panel having rows.
                        m_AddButton.IsEnabled = isAddRemoveButton.IsAddEnable();
                        m_RemoveButton.Visibility = System.Windows.Visibility.Visible;
                        m_RemoveButton.IsEnabled = isAddRemoveButton.IsRemoveEnable();
                    }
                    // The loop stops at the first visible view whether or not it supports add and
                    // remove, so later views never affect the buttons.
                    break;
                }
            }
        }

        public IAddRmoveButton GetUsingControl()
        {
            IAddRmoveButton isAddRemoveButton = null;
            foreach (IParamView paramView in m_lstParamView)
            {
                // The view is matched by reference against the viewer's content. The result is
                // null when nothing is displayed or the displayed view has no add/remove support.
                if (m_ScrollViewer.Content == paramView)
                {
                    if (paramView is IAddRmoveButton)
                    {
                        isAddRemoveButton = paramView as IAddRmoveButton;
                    }
                    break;
                }
            }
            return isAddRemoveButton;
        }

        public bool IsNeedDisplay()
        {
          // Returns true when a view is displayed, or when any combo box item that is a
          // FrameworkElement is Visible. Items that are not FrameworkElements are ignored.
          bool boRet1 =   (m_ScrollViewer.Content != null);
          bool boRet2 = false;
            if (m_ComboBox!= null)
            {
                foreach (var item in m_ComboBox.Items)
                {
                    if (item is FrameworkElement)
                    {
                        boRet2 = (item as FrameworkElement).Visibility == System.Windows.Visibility.Visible;
                        if (boRet2)
                        {
                            break;
                        }
                    }
                }
            }
            return  (boRet1) || (boRet2);
        }

        public void Dispose()
        {
            foreach (IParamView paramView in m_lstParamView)
            {
                paramView.Dispose();
            }
        }
    }
}
