/*
 * A Connector is an Activity that links two endpoints, each made of an activity and an edge
 * Position. It also holds its own start and end points, a list of intermediate points and a Path
 * exposed read-only. The endpoint IDs are cached: reading them refreshes the cache from an
 * attached activity, otherwise the value last assigned is returned. Subclasses supply drawing
 * through Update, plus cloning and mouse capture.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Documents;

namespace FlowDesigner
{
    public abstract class Connector : Activity,ICloneable
    {
        public ConnectorEndpoint Start
        { get; set; }

        public ConnectorEndpoint End
        { get; set; }

        protected Path m_path;

        protected string m_startId;
        protected string m_endId;

        /// <summary>
        /// Reading has a side effect: while Start has an activity, each read overwrites the stored
        /// ID, so a value set earlier through the setter is replaced.
        /// </summary>
        public string StartActivityID 
        { 
        
            get
            {
                if (Start != null && Start.Activity != null)
                {
                    m_startId = Start.Activity.ActivityID;
                }
                return m_startId; 
            }
            set { m_startId = value; }
        }

        /// <summary>
        /// Same caching rule as StartActivityID, applied to the End endpoint.
        /// </summary>
        public string EndActivityID 
        {
            get
            {
                if (End != null && End.Activity != null)
                {
                    m_endId = End.Activity.ActivityID;
                }
                return m_endId;
            }
            set { m_endId = value; }
        }

        /// <summary>
        /// These points are separate from Start and End. Code that swaps the endpoints must swap
        /// these as well and then call Update.
        /// </summary>
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        protected List<ConnectorPoint> m_points = new List<ConnectorPoint>();
        public List<ConnectorPoint> Points
        {
            get { return m_points; }
        }
        public abstract void Update();

        public abstract object Clone();

        public Path Path
        {
            get { return m_path; }
        }

        public abstract void CaptureMouse();
    }

    public class ConnectorEndpoint
    {
        /// <summary>
        /// Leaves Activity null and Position at its enum default until they are assigned.
        /// </summary>
        public ConnectorEndpoint()
        { 
        }

        public ConnectorEndpoint(Activity activity, Position position)
        {
            Activity = activity;
            Position = position;
        }

        public Activity Activity {get;set;}
        public Position Position { get; set; }
    }
}
