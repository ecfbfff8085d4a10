/*
 * Acts as a hub shared by several MeshViewport3D controls: it keeps a duplicate-free list of them,
 * forwards view-switch requests and value-range updates to whichever Action fields a caller has
 * assigned, and shows or hides one ToolTip. Each In* method and UpdateMaxMin invokes its Action
 * only when it is set, so calls made before wiring are ignored. The Action members are public
 * fields rather than events, so assigning one with = replaces any earlier handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneTec.Wpf3D.Core;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

using ObdeVio;
using JalneTec.Wpf3D.Framework;
namespace JalneTec.Wpf3D.Controls
{
    public class ObserverViewBinder
    {
        List<MeshViewport3D> viewports = new List<MeshViewport3D>();
        public Action<double, double> MaxMinUpdated;
        public Action ViewFour;
        public Action ViewTop;
        public Action ViewPerspective;
        public Action ViewFront;
        public Action ViewRight;
        public Action ViewToFour;
        public Action ViewToTop;
        public Action ViewToPerspective;
        public Action ViewToFront;
        public Action ViewToRight;
        public void AddViewport(MeshViewport3D vp)
        {
            // The Contains check keeps each viewport in the list at most once, so a single Remove
            // in RemoveViewport clears it completely.
            if(!viewports.Contains(vp))
            {
                viewports.Add(vp);
            }
        }
        public void RemoveViewport(MeshViewport3D vp)
        {
            if(viewports.Contains(vp))
            {
                viewports.Remove(vp);
            }
        }
        /// <summary>
        /// Returns the internal list itself, so callers that add through it bypass the duplicate
        /// check in AddViewport.
        /// </summary>
        public List<MeshViewport3D> Viewports
        {
            get
            {
                return viewports;
            }
        }
        public void InFourView()
        {
            if(ViewFour!=null)
            {
                ViewFour();
            }
        }
        public void InTopView()
        {
            if (ViewTop != null)
            {
                ViewTop();
            }
        }
        public void InPerspectiveView()
        {
            if (ViewPerspective != null)
            {
                ViewPerspective();
            }
        }
        public void InFrontView()
        {
            if (ViewFront != null)
            {
                ViewFront();
            }
        }
        public void InRightView()
        {
            if (ViewRight != null)
            {
                ViewRight();
            }
        }
        /// <summary>
        /// Passes max, then min, to MaxMinUpdated in that order.
        /// </summary>
        public void UpdateMaxMin(double max,double min)
        {
            if(MaxMinUpdated!=null)
            {
                MaxMinUpdated(max, min);
            }
        }
        public void InViewToTop()
        {
            if (ViewToTop != null)
            {
                ViewToTop();
            }
        }
        public void InViewToPerspective()
        {
            if (ViewToPerspective != null)
            {
                ViewToPerspective();
            }
        }
        public void InViewToFront()
        {
            if (ViewToFront != null)
            {
                ViewToFront();
            }
        }
        public void InViewToRight()
        {
            if (ViewToRight != null)
            {
                ViewToRight();
            }
        }

        public void InViewToFour()
        {
            if (ViewToFour != null)
            {
                ViewToFour();
            }
        }
        /// <summary>
        /// One ToolTip instance is reused for every call; ShowToolTip replaces its content and
        /// reopens it.
        /// </summary>
        ToolTip toolTip = new ToolTip();
        public void ShowToolTip(Point location,string content)
        {
            toolTip.Content = content;
            // MousePoint placement positions the tooltip at the mouse pointer when it opens.
            ToolTipService.SetPlacement(toolTip, PlacementMode.MousePoint);
            toolTip.IsOpen = true;
        }
        public void HideToolTip()
        {
            if(toolTip!=null)
            {
                toolTip.IsOpen = false;
            }
        }
    }
}
