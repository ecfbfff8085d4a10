/*
 * Keeps the lists of activities and connectors for a designer canvas, builds them through
 * factories, removes them together with their canvas elements, and forwards create and remove
 * events to the canvas's Designer when one is attached. Methods prefixed On change only the lists
 * and canvas, while the Notify methods, OnCreateActivity and OnSubmitConnector also raise Designer
 * events. Canvas must be set before anything is created or removed, because the factories receive
 * it and the removal helpers call Canvas.Remove without a null check. During a connector end drag,
 * OnCorrectingConnector, OnCorrectingMousePosition and OnCorrectedConnector search for activity
 * anchors at ranges of 100, 5 and 2 units around the pointer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// CoreService.
    /// </summary>
    public class CoreService
    {
        /// <summary>
        /// designer canvas.
        /// </summary>
        public DesignerCanvas Canvas { private get; set; }

        /// <summary>
        /// The list of activities.
        /// </summary>
        public List<Activity> Activities { get; private set; }

        /// <summary>
        /// The list of connector.
        /// </summary>
        public List<Connector> Connectors { get; private set; }

        /// <summary>
        /// Initializes a new instance of the CoreService class.
        /// </summary>
        public CoreService()
        {
            this.Activities = new List<Activity>();
            this.Connectors = new List<Connector>();
        }

        /// <summary>
        /// On create connector.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <returns>Created connector.</returns>
        public Connector OnCreateConnector(ConnectorFactory factory)
        {
            // Delegates to OnLoadConnector, so the connector is added to Connectors but no
            // Designer event is raised.
            var c = this.OnLoadConnector(factory);

            return c;
        }

        public Connector OnCreateConnector(ConnectorFactory factory, string srcId, string destId)
        {
            // FirstOrDefault takes the first activity with a matching id, so when ids are
            // duplicated the earlier-added activity wins.
            var srac = this.Activities.FirstOrDefault(r => r.ActivityID == srcId);
            var dstac = this.Activities.FirstOrDefault(r => r.ActivityID == destId);

            // If either id is unknown, nothing is created and null is returned, so callers must
            // check the result.
            if (srac != null && dstac != null)
            {
                var c = factory.CreateConnector(this.Canvas);

                // A connector built from ids always runs from the source's right anchor to the
                // destination's left anchor, and both points are read from the activities' current
                // positions.
                c.Start = new ConnectorEndpoint(srac, Position.Right);
                c.StartPoint = srac.GetPoint(c.Start.Position);
                c.End = new ConnectorEndpoint(dstac, Position.Left);
                c.EndPoint = dstac.GetPoint(c.End.Position);

                this.Connectors.Add(c);

                return c;
            }

            return null;
        }

        /// <summary>
        /// On create connector.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="start">The start endpoint.</param>
        /// <param name="end">The end point.</param>
        /// <returns>Created connector.</returns>
        public Connector OnCreateConnector(ConnectorFactory factory, ConnectorEndpoint start, Point end)
        {
            // The factory builds the connector from a bound start endpoint and a free end point.
            // It is listed here, but the Designer hears of it only when OnSubmitConnector is
            // called.
            Connector c = factory.CreateConnector(this.Canvas, start, end);
            this.Connectors.Add(c);

            return c;
        }

        /// <summary>
        /// On on submit connector.
        /// </summary>
        public bool OnSubmitConnector(Connector c)
        {
            // Returns the Designer's verdict, or true when no canvas or Designer is attached. The
            // connector is already in Connectors at this point.
            return this.RaiseCreateConnectorEvent(c);
        }

        /// <summary>
        /// On delete connector.
        /// </summary>
        /// <param name="c">The connector.</param>
        public void OnDeleteConnector(Connector c)
        {
            this.RemoveConnector(c);
        }

        public void NotifyDeleteConnector(Connector c)
        {
            // Removal runs before the event, so a Designer handler no longer finds the connector
            // in Connectors.
            this.OnDeleteConnector(c);
            this.RaiseRemoveConnectorEvent(c);
        }

        /// <summary>
        /// On load connector.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <returns>Loaded connector.</returns>
        public Connector OnLoadConnector(ConnectorFactory factory)
        {
            Connector c = factory.CreateConnector(this.Canvas);
            this.Connectors.Add(c);

            return c;
        }

        /// <summary>
        /// On load activity.
        /// </summary>
        /// <param name="factory">The activity factory.</param>
        /// <returns>Loaded activity.</returns>
        public Activity OnLoadActivity(ActivityFactory factory)
        {
            Activity a = factory.CreateActivity(this.Canvas);
            this.OnLoadActivity(a);
            return a;
        }

        /// <summary>
        /// Grid step used to nudge new activities off an occupied spot.
        /// </summary>
        const double margin = 10;
        public void OnLoadActivity(Activity a)
        {
            if (this.Activities != null)
            {
                // An activity at (20,30) that collides with one already at (20,30) moves to
                // (30,40), and this repeats until the spot is free. Only positions whose Left and
                // Top are both multiples of 10 are nudged, so one at (15,30) stays put even if
                // occupied.
                while (a.Left % margin == 0 && a.Top % margin == 0 && this.Activities.Exists(r => r.Left == a.Left && r.Top == a.Top))
                {
                    a.Left += margin;
                    a.Top += margin;
                }
            }

            this.Activities.Add(a);
        }

        public bool OnDeleteConnector(string srcId, string destId)
        {
            // Matches are collected first, because removing from Connectors while enumerating it
            // would throw.
            List<Connector> list = new List<Connector>();

            foreach (var r in this.Connectors)
            {
                // Connectors with an unbound start or end are skipped. Every connector between the
                // two ids is removed, not just the first.
                if (r.Start != null && r.Start.Activity != null &&
                    r.End != null && r.End.Activity != null &&
                    r.Start.Activity.ActivityID == srcId &&
                    r.End.Activity.ActivityID == destId)
                {
                    list.Add(r);
                }
            }

            foreach (var r in list)
            {
                r.Dispose();
                this.Connectors.Remove(r);
                this.Canvas.Remove(r);
            }

            // Returns true whether or not anything matched, and raises no Designer event.
            return true;
        }

        /// <summary>
        /// On create activity.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <returns>Created activity.</returns>
        public Activity OnCreateActivity(ActivityFactory factory)
        {
            Activity a = this.OnLoadActivity(factory);
            this.RaiseCreateActivityEvent(a);
            return a;
        }

        public void OnDeleteActivity(string activityId)
        {
            // Removes every activity with this id, without notifying the Designer.
            List<Activity> alist = this.Activities.Where(r => r.ActivityID == activityId).ToList();

            foreach (var a in alist)
            {
                this.RemoveActivity(a);
            }
        }

        /// <summary>
        /// On delete activity.
        /// </summary>
        /// <param name="a">The activity.</param>
        public void NotifyDeleteActivity(Activity a)
        {
            this.RemoveActivity(a);
            this.RaiseRemoveActivityEvent(a);

            // After removal, the last remaining activity in list order becomes active.
            if (this.Activities.Count > 0)
            {
                this.Activities.Last().IsActive = true;
            }

            // Works on a snapshot because NotifyDeleteConnector removes entries from Connectors.
            List<Connector> list = this.Connectors.ToList();
            foreach (var c in list)
            {
                // This deletes connectors attached to the removed activity and also any connector
                // that is currently active.
                if (c.IsActive || (c.Start != null && a == c.Start.Activity) || (c.End != null && a == c.End.Activity))
                {
                    this.NotifyDeleteConnector(c);
                }
            }
        }

        public void NotifyDeleteAllActivitys()
        {
            // Walks backwards over a fresh snapshot on each step, because RemoveActivity shrinks
            // the list. Activities are removed first, each with its event, and the remaining
            // connectors after that.
            for (int i = this.Activities.ToList().Count - 1; i >= 0; --i)
            {
                var act = this.Activities.ToList()[i];
                this.RemoveActivity(act);
                this.RaiseRemoveActivityEvent(act);
            }

            for (int i = this.Connectors.ToList().Count - 1; i >= 0; --i)
            {
                this.NotifyDeleteConnector(this.Connectors.ToList()[i]);
            }
        }

        /// <summary>
        /// On correcting connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="end">The end.</param>
        public void OnCorrectingConnector(Connector connector, Point end)
        {
            // A range of 100 gives a 200 by 200 square centred on the dragged end. Each activity
            // with a ConnectorNearingStrategy is processed if an endpoint found in the square
            // belongs to it, and cancelled otherwise.
            List<ConnectorEndpoint> eps = this.GetEndpoints(end, 100);

            foreach (var a in this.Activities)
            {
                ConnectorNearingStrategy s = a.Strategies.FirstOrDefault(r => r is ConnectorNearingStrategy) as ConnectorNearingStrategy;
                if (s != null)
                {
                    if (eps.Exists(r => r.Activity == a))
                    {
                        s.Process();
                    }
                    else
                    {
                        s.Cancel();
                    }
                }
            }
        }

        public ConnectorEndpoint OnCorrectingMousePosition(Connector connector, Point end)
        {
            // Snaps the pointer only when an anchor lies within 5 units on either axis, and
            // returns the first endpoint found or null.
            List<ConnectorEndpoint> eps = this.GetEndpoints(end, 5);

            if (eps != null && eps.Count > 0)
            {
                return eps[0];
            }

            return null;
        }

        /// <summary>
        /// On corrected connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="p">The point.</param>
        /// <param name="isEnd">Is the end.</param>
        public void OnCorrectedConnector(Connector connector, Point p, bool isEnd)
        {
            // All nearing highlights are cleared before the end is bound, so none stay visible
            // after the drop.
            foreach (var a in this.Activities)
            {
                ConnectorNearingStrategy s = a.Strategies.FirstOrDefault(r => r is ConnectorNearingStrategy) as ConnectorNearingStrategy;
                if (s != null)
                {
                    s.Cancel();
                }
            }

            // Binding needs a much tighter 2-unit box than the highlight search.
            List<ConnectorEndpoint> eps = this.GetEndpoints(p, 2);

            if (eps != null && eps.Count > 0)
            {
                // When several endpoints are found, the one whose activity has the highest ZIndex
                // is chosen, meaning the activity drawn on top.
                var nep = eps.OrderByDescending(r => Canvas.GetZIndex(r.Activity)).FirstOrDefault();

                if (nep != null)
                {
                    if (isEnd)
                    {
                        connector.End = nep;
                    }
                    else
                    {
                        connector.Start = nep;
                    }
                }
            }
            else
            {
                if (isEnd)
                {
                    // No anchor near the drop point, so that end is unbound and left
                    // free-floating.
                    connector.End = null;
                }
                else
                {
                    connector.Start = null;
                }
            }

            // The stored point is always the drop point p, even when the end was bound, so it is
            // not moved onto the activity's exact anchor here.
            if (isEnd)
            {
                connector.EndPoint = p;
            }
            else
            {
                connector.StartPoint = p;
            }
        }

        /// <summary>
        /// On update activity location.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void OnUpdateActivityLocation(Activity activity)
        {
            if (this.Connectors != null)
            {
                foreach (var c in this.Connectors)
                {
                    // Because of the else-if, a connector whose start and end are both this
                    // activity only has its start point refreshed.
                    if (c.Start != null && c.Start.Activity == activity)
                    {
                        c.StartPoint = activity.GetPoint(c.Start.Position);
                        c.Update();
                    }
                    else if (c.End != null && c.End.Activity == activity)
                    {
                        c.EndPoint = activity.GetPoint(c.End.Position);
                        c.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Select.
        /// </summary>
        /// <param name="activity">The activity.</param>
        public void Select(Activity activity)
        {
            // Every other activity and connector is deactivated and only the argument stays
            // active. Passing null clears the whole selection.
            foreach (var a in this.Activities)
            {
                if (a != activity)
                {
                    a.IsActive = false;
                }
            }

            foreach (var c in this.Connectors)
            {
                // Connectors are compared against the Activity argument, so passing a connector
                // keeps that connector selected.
                if (c != activity)
                {
                    c.IsActive = false;
                }
            }

            if (activity != null)
            {
                activity.IsActive = true;
            }
        }

        /// <summary>
        /// Delete.
        /// </summary>
        public void Delete()
        {
            // The active set is captured before deleting, so the activity that
            // NotifyDeleteActivity re-activates is not deleted in this call.
            List<Activity> alist = this.Activities.Where(r => r.IsActive).ToList();

            foreach (var a in alist)
            {
                this.NotifyDeleteActivity(a);
            }

            // Handles active connectors that are left over. NotifyDeleteActivity may already have
            // removed some, which is why a fresh snapshot is taken here.
            foreach (var c in this.Connectors.ToList())
            {
                if (c.IsActive)
                {
                    this.NotifyDeleteConnector(c);
                }
            }
        }

        /// <summary>
        /// Get endpoints.
        /// </summary>
        /// <param name="p">The mouse position.</param>
        /// <returns>The endpoints.</returns>
        private List<ConnectorEndpoint> GetEndpoints(Point p)
        {
            // A range of 0 makes the box a single point, so only an exact anchor hit counts.
            return this.GetEndpoints(p, 0);
        }

        /// <summary>
        /// Get endpoints.
        /// </summary>
        /// <param name="p">The mouse position.</param>
        /// <param name="range">The range.</param>
        /// <returns>The endpoints.</returns>
        private List<ConnectorEndpoint> GetEndpoints(Point p, double range)
        {
            List<ConnectorEndpoint> eps = new List<ConnectorEndpoint>();
            // The box spans range on each side of p. For example, p = (50,50) with range 5 covers
            // x and y from 45 to 55, edges included.
            Rect r = new Rect(p - new Vector(range, range), new Vector(range * 2, range * 2));
            foreach (var a in this.Activities)
            {
                // Anchors are tested in the order Left, Right, Top, Bottom. The break leaves the
                // whole activity loop, so the list holds at most one endpoint: the first hit in
                // Activities order.
                Point lp = a.GetPoint(Position.Left);
                if (r.Contains(lp))
                {
                    eps.Add(new ConnectorEndpoint(a, Position.Left));
                    break;
                }

                Point rp = a.GetPoint(Position.Right);
                if (r.Contains(rp))
                {
                    eps.Add(new ConnectorEndpoint(a, Position.Right));
                    break;
                }

                Point tp = a.GetPoint(Position.Top);
                if (r.Contains(tp))
                {
                    eps.Add(new ConnectorEndpoint(a, Position.Top));
                    break;
                }

                Point bp = a.GetPoint(Position.Bottom);
                if (r.Contains(bp))
                {
                    eps.Add(new ConnectorEndpoint(a, Position.Bottom));
                    break;
                }
            }

            return eps;
        }

        /// <summary>
        /// Raise create activity envent.
        /// </summary>
        /// <param name="a">The activity.</param>
        private void RaiseCreateActivityEvent(Activity a)
        {
            if (this.Canvas != null && this.Canvas.Designer != null)
            {
                this.Canvas.Designer.OnCreateActivity(a);
            }
        }

        /// <summary>
        /// Raise create connector event.
        /// </summary>
        /// <param name="c">The connector.</param>
        private bool RaiseCreateConnectorEvent(Connector c)
        {
            // With no Designer to ask, the connector is accepted by default.
            if (this.Canvas == null || this.Canvas.Designer == null)
            {
                return true;
            }

            return this.Canvas.Designer.OnCreateConnector(c);
        }

        private void RaiseRemoveConnectorEvent(Connector c)
        {
            if (this.Canvas != null && this.Canvas.Designer != null)
            {
                this.Canvas.Designer.OnRemoveConnector(c);
            }
        }

        private void RaiseRemoveActivityEvent(Activity a)
        {
            if (this.Canvas != null && this.Canvas.Designer != null)
            {
                this.Canvas.Designer.OnRemoveActivity(a);
            }
        }

        private void RemoveConnector(Connector c)
        {
            // Dispose runs before the list and canvas removals. Canvas must be non-null here.
            c.Dispose();
            this.Connectors.Remove(c);
            this.Canvas.Remove(c);
        }

        private void RemoveActivity(Activity a)
        {
            a.Dispose();
            this.Activities.Remove(a);
            this.Canvas.Remove(a);
        }
    }
}
