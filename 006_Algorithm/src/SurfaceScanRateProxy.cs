/*
 * Extends the base surface with a radius, a path count and a scan rate whose unit follows a speed
 * type, all kept in Group or its Parameters. OnInitialization rebuilds the test points and
 * refreshes the unit for the new Group. The rate type is shown through a two-entry description
 * list indexed by Group.SpeedType.
 */
using System;
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 增加扫描速率属性的功率组
    /// </summary>
    public class SurfaceScanRateProxy : BaseSurfaceProxy
    {

        public SurfaceScanRateProxy():base()
        {
            // A description's position is its speed type: 0 is shown with rad/s, and 1 with m/s.
            RateTypes = new List<string>(new string[]{
                MultiLanguage.GetText(8193),
                MultiLanguage.GetText(8191)
            });
        }

        public override void OnInitialization()
        {
            base.OnInitialization();
            InternalResetInputItems(Group.InputItemCount);
            // Group may have changed without going through RateType, so the unit is derived here
            // from the stored speed type.
            InternalUpdateRateType();
        }

        #region 只读属性

        /// <summary>
        /// 半径
        /// </summary>
        public double Radius
        {
            get { return Group.Parameters.Radius; }
            set 
            {
                if (Group.Parameters.Radius != value)
                {
                    Group.Parameters.Radius = value;
                    UpdateAreaParameters();
                    OnPropertyChanged("Radius");
                }
            }
        }

        /// <summary>
        /// 路径条数
        /// </summary>
        public int PathCount
        {
            get 
            {  
                return Group.Parameters.InputItemsCount;
            }
            set 
            {
                if (Group.Parameters.InputItemsCount != value)
                {
                    Group.Parameters.InputItemsCount = value;
                    // Stored before the rebuild, so a subclass's UpdateArea divides by the new
                    // count.
                    ResetInputItems(value);
                    OnPropertyChanged("PathCount");
                }
            }
        }

        public float ScanRate
        {
            get 
            { 
               // Reads VerticalSpeed when Parameters.SpeedType is not 0 and OmigaR otherwise; the
               // setter writes the same number to both, so either reading matches right after a
               // set.
               if(Group.Parameters.SpeedType != 0)
                   return Group.Parameters.VerticalSpeed;
                return Group.Parameters.OmigaR;
               
            }
            set 
            {
                if (Group.Parameters.OmigaR != value)
                {
                    Group.Parameters.OmigaR = Group.Parameters.VerticalSpeed = value;
                    OnPropertyChanged("ScanRate");
                }
            }
        }

        public int RateType
        {
            get 
            { return Group.SpeedType; }
            set 
            {
                if (Group.SpeedType != value)
                {
                    Group.SpeedType = value;
                    // Speed type 0 gives rad/s and any other value gives m/s; DisplayRateType is
                    // announced too because its text comes from this index.
                    if (Group.SpeedType == 0)
                    {
                        RateUnit = "rad/s";
                    }
                    else
                    {
                        RateUnit = "m/s";
                    }
                    OnPropertyChanged("RateType");
                    OnPropertyChanged("DisplayRateType");
                }
            }
        }

        string rateUnit;
        public string RateUnit
        {
            get { return rateUnit; }
            set
            {
                if (rateUnit != value)
                {
                    rateUnit = value;
                    OnPropertyChanged("RateUnit");
                }
            }
        }

        public string DisplayRateType
        {
            // The text is the RateTypes entry at RateType, so only speed types 0 and 1 can be
            // shown; text that is not in the list sets the type to -1.
            get { return RateTypes[RateType]; }
            set { RateType = RateTypes.IndexOf(value); }
        }

        public List<string> RateTypes { get; private set; }

        /// <summary>
        /// Same unit rule as the RateType setter, for when the speed type was set elsewhere; both
        /// rate properties are announced so bindings re-read them.
        /// </summary>
        void InternalUpdateRateType()
        {
            if (Group.SpeedType == 0)
            {
                RateUnit = "rad/s";
            }
            else
            {
                RateUnit = "m/s";
            }
            OnPropertyChanged("RateType");
            OnPropertyChanged("DisplayRateType");
        }
        #endregion
    }
}
