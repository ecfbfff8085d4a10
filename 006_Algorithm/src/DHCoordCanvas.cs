/*
 * Draws a scatter plot of keyed channel points: a light-gray ellipse that fills the control less a
 * 10-pixel margin, two axis lines through its middle, and a small filled dot for each channel.
 * Callers add, update or remove channels by key, and each such call, like each resize, recomputes
 * every dot's pixel position from the channel values before requesting a repaint. The scale puts
 * the largest absolute X at the horizontal edge and the largest absolute Y at the vertical edge.
 * CoordInfo selects whether X and Y are read as rectangular coordinates or as a radius and an
 * angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using System.Windows.Media;

namespace Algorithm
{
	public class DHCoordCanvas : Canvas
	{
		/// <summary>
		/// Pixel geometry of the drawn ellipse, set by CalCenter when the control loads and on
		/// every resize.
		/// </summary>
		public Point center;
		public double radiusX;
		public double radiusY;
        /// <summary>
        /// At most one entry per key while entries are added only through SetChannelInfo.
        /// </summary>
        public List<DataChannel> ChannelInfos = new List<DataChannel>();
		public Pen pen = new Pen(Brushes.LightGray, 1.0f);

		ObdeVio.CoordSystem coordInfo;
		public DHCoordCanvas()
		{
			this.Loaded += new RoutedEventHandler(DHCanvas_Loaded);
		}

		void DHCanvas_Loaded(object sender, RoutedEventArgs e)
		{
			CalCenter();
		}

		public void SetChannelInfo(string key,double x, double y, int color)
		{
			// Updates the existing entry when the key is already present, so repeated calls with
			// the same key move one dot rather than adding another.
			var temp = ChannelInfos.Find(c => c.Key == key);
			if (temp == null)
			{
				temp = new DataChannel();
				temp.Key = key;
				ChannelInfos.Add(temp);
			}
			temp.X = x;
			temp.Y = y;
            temp.Color = ElriTix.GetColorBrush(color); 
			CalLocation();
			this.InvalidateVisual();
		}
		public void RemoveChannel(string key)
		{
			ChannelInfos.RemoveAll(F => F.Key == key);
			CalLocation();
			this.InvalidateVisual();
		}
		public ObdeVio.CoordSystem CoordInfo
		{
			get { return coordInfo; }
			set
			{
				coordInfo = value;
				this.InvalidateVisual();
			}
		}
		/// <summary>
		/// Dots are drawn at each channel's cached Location with a 2-pixel radius; positions are
		/// not recomputed here.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			drawingContext.DrawEllipse(Brushes.Transparent,pen,center,radiusX,radiusY);
			drawingContext.DrawLine(pen, new Point(center.X - radiusX, center.Y), new Point(center.X + radiusX, center.Y));
			drawingContext.DrawLine(pen, new Point(center.X, center.Y - radiusY), new Point(center.X, center.Y + radiusY));
			OperatorData(x => drawingContext.DrawEllipse(x.Color, new Pen(x.Color,1), x.Location, 2, 2));
		}
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{			
			// Center and radii come first because the locations computed next are based on the new
			// size.
			CalCenter();
			CalLocation();
			base.OnRenderSizeChanged(sizeInfo);
			this.InvalidateVisual();
		}
		private void CalCenter()
		{
			// The radius is half the size less 10 pixels; for example, a width of 300 gives
			// center.X = 150 and radiusX = 140.
			center = new Point(ActualWidth / 2, ActualHeight / 2);
			radiusX = center.X - 10;
			radiusY = center.Y - 10;
		}
		private void CalLocation()
		{
			lock (this)
			{
				// This early return also keeps Enumerable.Max in CalDelta from running on an empty
				// list, which would throw.
				if (ChannelInfos.Count == 0)
					return;
				// For example, a width of 220 and a largest |X| of 5 give (110 - 10) / 5 = 20
				// pixels per unit, so X = 2.5 lands at 110 + 50 = 160.
				double xDelta = CalDelta(x => Math.Abs(x.X), ActualWidth / 2);
				double yDelta = CalDelta(x => Math.Abs(x.Y), ActualHeight / 2);
                Point center = new Point(ActualWidth / 2, ActualHeight / 2);
				if (coordInfo == ObdeVio.CoordSystem.Rectangular)
				{
					OperatorData(x =>
					{
                        x.Location.X = center.X + x.X * xDelta;
                        // Y is subtracted because screen Y grows downward, so positive values plot
                        // above the center.
                        x.Location.Y = center.Y - x.Y * yDelta;
					});
				}
				else
				{
					OperatorData(x =>
					{
                        // In polar mode |X| is the radius, scaled by the horizontal factor, and Y
                        // is an angle in radians.
                        x.Location.X = center.X + Math.Abs(x.X) * xDelta * Math.Cos(x.Y);
                        x.Location.Y = center.Y + Math.Abs(x.X) * xDelta * Math.Sin(x.Y);
					});
				}
			}
		}
		/// <summary>
		/// Returns pixels per unit: (half-size - 10) divided by the largest value that calcFunc
		/// returns over all channels. When that maximum or the available pixels are 0, it returns 0
		/// and every dot collapses to the center.
		/// </summary>
		double CalDelta(Func<DataChannel, double> calFunc, double points)
		{
			points -= 10;
			double maxValue = ChannelInfos.Max(x => calFunc(x));
			if (maxValue == 0 || points == double.NaN || points == 0)
				return 0;
			return points / maxValue;
		}
		void OperatorData(Action<DataChannel> calFunc)
		{
			foreach (var item in ChannelInfos)
			{
				calFunc(item);
			}
		}
	}
	public class DataChannel
	{
		public string Key;
		public Brush Color;
		public double X;
		public double Y;
		/// <summary>
		/// Written only by CalLocation and read by OnRender.
		/// </summary>
		internal Point Location;
	};
}
