/*
 * Presents one cable's CableAlgParam record as a bindable object. Most setters act only when the
 * value really changes: they raise a property-change notification, write the new value back into
 * CableParam, and report it to the owning CableGroup under KeyID. The Length and CableWeight
 * setters also recompute density as weight divided by length and push it to both places. Setters
 * use CableParam, KeyID and Group, so all three must be assigned before any of those setters runs.
 */
using System;

namespace Algorithm
{
    public class CableInfo : ObdeVio.NotifyPropertyChanged
    {
        private int id;
        private string name;
        private string description;
        private string nUnit;
        private int type;
        private float length;
        private float diameter;
        private float elasticity;
        private SignalChannel channel;
        private bool isShow;
        private float cableWeight;

        /// <summary>
        /// The group that setters report changes to. It stays null after the one-argument
        /// constructor until Group is assigned.
        /// </summary>
        private CableGroup mGroup;
        public CableGroup Group
        {
            get { return mGroup; }
            set { mGroup = value; }
        }

        /// <summary>
        /// Key passed with every group change call. Both constructors take it from the parameter's
        /// serial number.
        /// </summary>
        private string m_KeyID;
        public string KeyID 
        {
            get { return m_KeyID; }
            set { m_KeyID = value; }
        }

        /// <summary>
        /// Record that setters write their new values into, alongside the group notification.
        /// </summary>
        private CableAlgParam cableParam;
        public CableAlgParam CableParam
        {
            get
            {
                return cableParam;
            }
            set
            {
                cableParam = value;
            }
        }
        public CableInfo(CableGroup group,CableAlgParam param)
        {
            this.description = string.Empty;
            this.nUnit = string.Empty;
            this.length = 1;
            this.diameter = 0.1f;
            this.elasticity = 2;
            isShow = true;
            cableWeight = 1;

            // Group, CableParam and KeyID are assigned before the property setters below, because
            // those setters use all three.
            this.Group = group;
            CableParam = param;
            KeyID = param.m_strCableSerialNumber;
            // These go through setters, so each writes its value back into param and calls the
            // group. ID and Type are skipped when the incoming value is 0, since the fields start
            // at 0. Name throws if GetCableName returns null, because Equals is called on the
            // value.
            this.Name = param.GetCableName();
            Type = param.m_nCableType;
            ID = param.m_ID;
            Description = param.m_strCableDescrip;
            // These are direct field writes, so they skip the setters' coercion of non-positive
            // values, make no group calls and do not recompute density.
            length = param.m_fltCableLength;
            diameter = param.m_fltCableDia;
            elasticity = param.m_fltCableElasticity;
            nUnit = param.m_strCableNUnit;
            cableWeight = param.m_strCableWeight;
        }

        /// <summary>
        /// Leaves Group null and name, type and id at their defaults. Group must be assigned before
        /// ID, Name, Description, CableNUnit, Type, Length, Diameter, Elasticity or CableWeight is
        /// set, since those setters call it.
        /// </summary>
        public CableInfo(CableAlgParam param)
        {
            CableParam = param;
            KeyID = param.m_strCableSerialNumber;
            this.description = string.Empty;
            this.nUnit = string.Empty;
            this.length = 1;
            this.diameter = 0.1f;
            this.elasticity = 2;
            isShow = true;
            cableWeight = 1;
        }


        public int ID
        {
            get { return this.id; }
            set
            {
                // Updates param and group only on a change. No notification is raised here.
                if (value.Equals(id) == false)
                {
                    id = value;
                    CableParam.m_ID = id;
                    this.Group.ChangeCableID(KeyID, id);
                }
            }
        }
        public string Name
        {
            get { return this.name; }
            set
            {
                // Equals is called on the incoming value, so assigning null throws a
                // NullReferenceException.
                if (value.Equals(name) == false)
                {
                    name = value;
                    OnPropertyChanged("Name");
                    CableParam.m_strCableName = name;
                    this.Group.ChangeCableName(KeyID, name);
                }
            }
        }

        private string m_ShowIndex;
        public string ShowIndex
        {
            get { return m_ShowIndex; }
            set { m_ShowIndex = value; }
        }
        public string Description
        {
            get { return this.description; }
            set
            {
                if (value.Equals(description) == false)
                {
                    description = value;
                    OnPropertyChanged("Description");
                    CableParam.m_strCableDescrip = description;
                    this.Group.ChangeCableDetail(KeyID, description);
                }
            }
        }
        public string CableNUnit
        {
            get { return this.nUnit; }
            set
            {
                if (value.Equals(nUnit) == false)
                {
                    nUnit = value;
                    OnPropertyChanged("CableNUnit");
                    CableParam.m_strCableNUnit = nUnit;
                    this.Group.ChangeCableNUnit(KeyID, nUnit);
                }
            }

        }
        public int Type
        {
            get { return this.type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                    CableParam.m_nCableType = type;
                    this.Group.ChangeCableType(KeyID, type);
                }
            }
        }
        public float Length
        {
            get { return this.length; }
            set
            {
                // A value of zero or less becomes 1, which keeps the density divisor positive.
                if (value <= 0)
                {
                    value = 1;
                }
                if (length != value)
                {
                    length = value;
                    OnPropertyChanged("Length");
                    CableParam.m_fltCableLength = length;
                    this.Group.ChangeCableLength(KeyID, length);

                    //关联计算密度 
                    CableParam.m_fltCableDensity = cableWeight / length;
                    this.Group.ChangeCableDensity(KeyID, cableWeight / length);
                }
            }
        }
        public float Diameter
        {
            get { return this.diameter; }
            set
            {
                // A diameter of zero or less is replaced with 0.1 before the comparison.
                if (value <= 0)
                {
                    value = 0.1f;
                }
                if (diameter != value)
                {
                    diameter = value;
                    OnPropertyChanged("Diameter");
                    CableParam.m_fltCableDia = diameter;
                    this.Group.ChangeCableDia(KeyID, diameter);
                }
            }
        }
        public float Elasticity
        {
            get { return this.elasticity; }
            set
            {
                // An elasticity of zero or less is replaced with 2 before the comparison.
                if (value <= 0)
                {
                    value = 2;
                }
                if (elasticity != value)
                {
                    {
                        elasticity = value;
                        OnPropertyChanged("Elasticity");
                        CableParam.m_fltCableElasticity = elasticity;
                        this.Group.ChangeCableElasticity(KeyID, elasticity);
                    }
                }
            }
        }
        public SignalChannel Channel
        {
            get { return this.channel; }
            set
            {
                // Only raises a notification. The channel is not written to CableParam or reported
                // to the group.
                if (value != this.channel)
                {
                    this.channel = value;
                    OnPropertyChanged("Channel");
                }
            }
        }
        /// <summary>
        /// IsShow, OutPutting and ShowIndex are plain storage with no notification or group call.
        /// </summary>
        public bool IsShow
        {
            get { return this.isShow; }
            set { this.isShow = value; }
        }

        private bool m_OutPutting = false;
        public bool OutPutting
        {
            get { return m_OutPutting; }
            set { m_OutPutting = value; }
        }
        public float CableWeight
        {
            get { return cableWeight; }
            set
            {
                // A weight of zero or less becomes 2 before the comparison.
                if (value <= 0)
                {
                    value = 2;
                }

                if (cableWeight != value)
                {
                    {
                        cableWeight = value;
                        OnPropertyChanged("CableWeight");
                        CableParam.m_strCableWeight = cableWeight;
                        //关联计算
                        CableParam.m_fltCableDensity = cableWeight / Length;
                        this.Group.ChangeCableDensity(KeyID, cableWeight / this.Length);
                    }
                }
            }
        }
    }
}
