/*
 * Draws one machine's GPS track on a GMap control from a pair of latitude and longitude signals.
 * The constructor subscribes to both signals' data-changed events. Each event pulls new samples
 * through a MultiStatProcessData, converts each lat/lng pair with transform2Mars, appends it to an
 * in-memory point list and redraws the whole route on the UI thread. Reset and Dispose clear that
 * list and remove the route, and Dispose also unsubscribes and drops the map reference. m_Color
 * and m_bMain are set from outside and read on every redraw.
 */
using Algorithm;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ViewControl
{
    public class WpfSignal
    {
        private Algorithm.MultiStatProcessData m_StatProcess;
        /// <summary>
        /// Latitude first, longitude second; that order decides which inner list ProcessData
        /// returns at index 0 and 1.
        /// </summary>
        private List<Signal> m_SourceSignals;

        public Signal LatSignal { get; set; }
        public Signal LngSignal { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// Applied to the map's line color just before each redrawn route is added.
        /// </summary>
        public Color m_Color;
        /// <summary>
        /// Every converted point since the last Reset or Dispose; each redraw builds the route from
        /// this whole list.
        /// </summary>
        private List<PointLatLng> m_lstTempPoint = new List<PointLatLng>();

        private MapControl m_MapControl;
        private GMapMarker m_CurrentMarker;
        private GMapRoute m_CurrentMapRoute;
        /// <summary>
        /// m_Lng and m_Lat hold the most recently converted position, from either a data event or
        /// SetCurrentMarker.
        /// </summary>
        public double m_Lng { get; set; }
        public double m_Lat { get; set; }
        /// <summary>
        /// When true, each redraw centers the map on the newest point and moves the current marker
        /// there.
        /// </summary>
        public bool m_bMain { get; set; }

        public WpfSignal(Signal latSignal, Signal lngSignal,MapControl control, GMapMarker currentMarker)
        {
            this.m_CurrentMarker = currentMarker;
            this.m_SourceSignals = new List<Signal>();
            LatSignal = latSignal;
            LngSignal = lngSignal;
            this.m_SourceSignals.Add(LatSignal);
            this.m_SourceSignals.Add(LngSignal);
            this.m_StatProcess = new MultiStatProcessData();
            this.m_MapControl = control;
            // The machine ID of the latitude signal identifies this track, matching the Index of
            // the legend entries built from the same machine IDs.
            Index = latSignal.GetMachineID();

            LatSignal.EventDataChanged += Signal_EventDataChanged;
            LngSignal.EventDataChanged += Signal_EventDataChanged;
            // Binds the processor to both signals before any event can arrive.
            this.ResetDataProcess();
        }

        public void Reset()
        { 
           this.m_lstTempPoint.Clear();
           this.RemoveGMarker();
           this.ResetDataProcess();
        }

        private void ResetDataProcess() 
        {
            this.m_StatProcess.SetSourceSignal(this.m_SourceSignals);
            this.m_StatProcess.Reset();
        }

        /// <summary>
        /// Runs on whatever thread raises the signal event; map changes are marshalled inside
        /// SetGMarker.
        /// </summary>
        protected void Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            List<List<STATDATA>> currentDatas = null;
            bool b_ProcessData=m_StatProcess.ProcessData(out currentDatas);
            if (!b_ProcessData)
            {
                return;
            }

            // A false result, a null or empty outer list, or an empty first list ends the handler
            // without drawing.
            if (currentDatas == null || currentDatas.Count == 0 || currentDatas[0] == null || currentDatas[0].Count == 0)
            {
                return;
            }

            var datas0 = currentDatas[0];
            int startIndex = datas0[0].instantIndex;
            int endIndex = datas0[datas0.Count - 1].nSaveIndex;
            // Hands the index span of this batch, from the first sample's instantIndex to the last
            // sample's nSaveIndex, back to the processor.
            this.m_StatProcess.SetPosCount(startIndex, endIndex);
            double wLat = 0, wLng = 0;
            for (int i = 0; i < currentDatas[0].Count; i++)
            {
                var lat = currentDatas[0][i].statValue;
                // Assumes the longitude list lines up index by index with the latitude list.
                var lng = currentDatas[1][i].statValue;
                this.transform2Mars(lat, lng, out wLat, out wLng);
                PointLatLng point = new PointLatLng();
                point.Lat = wLat;
                point.Lng = wLng;
                this.m_Lng = wLng;
                this.m_Lat = wLat;
                this.m_lstTempPoint.Add(point);
            }

            this.SetGMarker();
        }

        /// <summary>
        /// Moves only the current marker to the converted position; the route and the point list
        /// are left unchanged.
        /// </summary>
        public void SetCurrentMarker(double lat,double lng) 
        {
            try
            {
                double mgLat;
                double mgLon;
                this.transform2Mars(lat, lng, out mgLat, out mgLon);

                this.m_Lng = mgLon;
                this.m_Lat = mgLat;

                if (Application.Current != null)
                {
                    // Invoke blocks until the UI thread has run the update; without a running WPF
                    // Application nothing moves on the map.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.m_CurrentMarker.Position = new PointLatLng(mgLat, mgLon);
                    }));
                }
            }
            catch (System.Exception) 
            {
            }
        }

        private void SetGMarker() 
        {
            try
            {
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        if (this.m_MapControl == null)
                        {
                            return;
                        }
                        // The previous route is removed before a new one is built from all stored
                        // points, so only one route per signal pair stays on the map.
                        if (this.m_CurrentMapRoute != null)
                        {
                            this.m_MapControl.Markers.Remove(this.m_CurrentMapRoute);
                        }

                        this.m_CurrentMapRoute = new GMapRoute(this.m_lstTempPoint);
                        this.m_MapControl.SetLineColor(this.m_Color);
                        this.m_MapControl.Markers.Add(this.m_CurrentMapRoute);
                        if (this.m_bMain)
                        {
                            // Reached only after ProcessData produced at least one point, so the
                            // list is not empty here.
                            this.m_MapControl.Position = this.m_lstTempPoint[this.m_lstTempPoint.Count - 1];
                            this.m_CurrentMarker.Position = this.m_MapControl.Position;
                        }
                    }));
                }
            }
            catch (System.Exception) 
            {
            }
        }

        private void RemoveGMarker() 
        {
            // The point list is cleared on the calling thread, while the route itself is removed
            // on the UI thread.
            this.m_lstTempPoint.Clear();
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (this.m_CurrentMapRoute != null)
                    {
                        this.m_MapControl.Markers.Remove(this.m_CurrentMapRoute);
                        this.m_CurrentMapRoute=null;
                    }
                }));
            }
        }

        public void Dispose() 
        {
            // Unsubscribing first stops later events from redrawing a route after it has been
            // removed.
            LatSignal.EventDataChanged -= Signal_EventDataChanged;
            LngSignal.EventDataChanged -= Signal_EventDataChanged;
            this.RemoveGMarker();
            this.m_SourceSignals.Clear();
            // With the map reference null, any later SetGMarker call returns before touching the
            // map.
            this.m_MapControl=null;
            LatSignal = null;
            LngSignal = null;
        }

        /// <summary>
        /// Returns the input unchanged outside a fixed lat/lng box; inside it, adds offsets
        /// computed from the distance to the point (lat 35, lon 105). For example, (lat 10, lon 50)
        /// has lon below 72.004 and comes back as is. At (35, 105) both offset functions get x = y
        /// = 0, giving dLat = -100 and dLon = 300 before they are scaled by the latitude-dependent
        /// terms below.
        /// </summary>
        private void transform2Mars(double wgLat, double wgLon, out double mgLat, out double mgLon)
        {
            if (outofChina(wgLat, wgLon))
            {
                mgLat = wgLat;
                mgLon = wgLon;
                return;
            }
            double dLat = transformLat(wgLon - 105.0, wgLat - 35.0);
            double dLon = transformLon(wgLon - 105.0, wgLat - 35.0);
            double a = 6378245.0;
            double ee = 0.006693421622965943;
            double radLat = wgLat / 180 * Math.PI;
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180) / ((a * (1 - ee) / (magic * sqrtMagic)) * Math.PI);
            dLon = (dLon * 180) / ((a / sqrtMagic * Math.Cos(radLat)) * Math.PI);
            mgLat = wgLat + dLat;
            mgLon = wgLon + dLon;
        }

        /// <summary>
        /// A plain rectangle test on degrees, with bounds lon 72.004 to 137.8347 and lat 0.8293 to
        /// 55.8271; a point on a bound counts as inside.
        /// </summary>
        private bool outofChina(double lat, double lon)
        {
            if (lon < 72.004 || lon > 137.8347)
                return true;
            if (lat < 0.8293 || lat > 55.8271)
                return true;
            return false;
        }

        /// <summary>
        /// x is the longitude offset and y the latitude offset from (105, 35); a polynomial plus
        /// sine terms in x and y, worth -100 at x = y = 0.
        /// </summary>
        private double transformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y
                    + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        /// <summary>
        /// Same form as transformLat, but the polynomial favours x and the later sine terms depend
        /// only on x; worth 300 at x = y = 0.
        /// </summary>
        private double transformLon(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            return ret;
        }

    }
}
