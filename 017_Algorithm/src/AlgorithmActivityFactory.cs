/*
 * Builds flow-designer blocks for algorithm groups, either from the factory's current MathType
 * (creating a new group in Analysis) or from an existing group. Each block gets the same three
 * strategies. The connector strategy's PositionSelected event routes to StartCorrectConnector,
 * which starts an arrow connector. Setting MathType fires a callback that looks up an image URI
 * and builds the toolbox thumbnail, which CreateDragDemo reuses for its unattached preview. The
 * group overload needs Analysis set beforehand.
 */
using System;
using System.Windows;

using FlowDesigner;
using System.Windows.Media;
using TalveDor;



namespace Algorithm
{
    public class AlgorithmActivityFactory : ActivityFactory
    {
        /// <summary>
        /// Assigned in the static constructor rather than inline; unlike MathTypeProperty it is
        /// registered without metadata, so changing it triggers no callback.
        /// </summary>
        public static readonly DependencyProperty ImageUriProperty = null;

        public static readonly DependencyProperty MathTypeProperty = DependencyProperty.Register("MathType", typeof(string), typeof(AlgorithmActivityFactory),
        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(MathType_Changed)));

        /// <summary>
        /// Plain backing field for MathGuid; unlike MathType, setting it raises no change callback
        /// and no method here reads it.
        /// </summary>
        private string m_MathGUID;

        private AnalysisMath m_MathInstance;

        static AlgorithmActivityFactory()
        {
            Type _owner = typeof(AlgorithmActivityFactory);
            ImageUriProperty = DependencyProperty.Register("ImageUri", typeof(string), _owner);
        }

        public AlgorithmActivityFactory() : base()
        {
            this.FactoryID = "161E878F044F41B5814C8294AC12644E";
        }

        public string ImageUri
        {
            get
            {
                return (string)GetValue(ImageUriProperty);
            }
            set
            {
                SetValue(ImageUriProperty, value);
            }
        }

        public string MathType
        {
            get
            {
                return (string)GetValue(MathTypeProperty);
            }
            set
            {
                SetValue(MathTypeProperty, value);
            }
        }

        public string MathGuid
        {
            get
            {
                return m_MathGUID;
            }
            set
            {
                m_MathGUID = value;
            }
        }

        public AnalysisMath Analysis
        {
            get
            {
                return m_MathInstance;
            }
            set
            {
                m_MathInstance = value;
            }
        }

        public override Activity CreateActivity(DesignerCanvas canvas)
        {
            string group_guid = null;
            string default_name;
            // A new group is created only when both are set. Otherwise the block gets a null
            // ActivityID and the bare ActivityName. Example: name "Filter" with group index 2
            // gives "Filter2".
            if (MathType != null && Analysis != null)
            {
                Group __group = Analysis.CreateGroup(MathType);
                group_guid = __group.SerialNumber;
                default_name = ActivityName + Analysis.GetGroupIndex(__group);
            }
            else
            {
                default_name = ActivityName;
            }
            Activity activity;
            // Created before the activity so its PositionSelected handler can be wired; it is
            // attached as the third strategy.
            InputOutputConnectorStrategy inputOutputConnectorStrategy = new InputOutputConnectorStrategy();
            AlgorithmActivity algorithmActivity = new AlgorithmActivity();
            algorithmActivity.ActivityID = group_guid;
            algorithmActivity.MathType = MathType;
            algorithmActivity.ActivityName = default_name;
            algorithmActivity.FactoryID = FactoryID;
            algorithmActivity.DesingerCanvas = canvas;

            // The handler uses the canvas of the block the connector is started from.
            inputOutputConnectorStrategy.PositionSelected += new Action<Activity, Position>(StartCorrectConnector);
            activity = algorithmActivity;
            canvas.AddActivity(activity);

            activity.AddStrategy(new ShadowMoveStrategy());
            activity.AddStrategy(new RectConnectorNearingStrategy());
            activity.AddStrategy(inputOutputConnectorStrategy);

            return activity;
        }

        public Activity CreateActivity(DHFlowDesigner designer, Group group)
        {
            string algorithm_name;
            string math_io_detail;
            string math_type;
            Activity activity;
            // ArgumentNullException's single-string constructor treats its argument as the
            // parameter name, so this text ends up in ParamName.
            if (group == null)
                throw new ArgumentNullException("group can not be null!");

            // group对象 得到算法种类和算法id
            math_type = GROUP_DETAILTYPE.GetGroupDetailType(group);

            // group对象 得到算法名称 and 首部输出信号
            math_io_detail = AnalysisMath.GetFirstOutputSignalDetail(group);
            // Unlike the canvas overload, this does not check Analysis for null. Example: show
            // name "FFT", index 1 and detail "S1" give "FFT1(S1)"; an empty detail leaves "FFT1".
            algorithm_name = AnalysisMath.GetMathShowGroupName(group) + Analysis.GetGroupIndex(group);
            if (!string.IsNullOrEmpty(math_io_detail))
            {
                algorithm_name = algorithm_name + "(" + math_io_detail + ")";
            }

            AlgorithmActivity algorithmActivity = new AlgorithmActivity();
            // The group already exists here, so its SerialNumber becomes the ID directly, and the
            // canvas comes from the designer.
            algorithmActivity.ActivityID = group.SerialNumber;
            algorithmActivity.DesingerCanvas = designer.Canvas;
            algorithmActivity.ActivityName = algorithm_name;
            algorithmActivity.MathType = math_type;
            algorithmActivity.FactoryID = FactoryID;
            activity = algorithmActivity;
            designer.Canvas.AddActivity(activity);

            activity.AddStrategy(new ShadowMoveStrategy());
            activity.AddStrategy(new RectConnectorNearingStrategy());
            InputOutputConnectorStrategy connector_strategy = new InputOutputConnectorStrategy();
            connector_strategy.PositionSelected += new Action<Activity, Position>(StartCorrectConnector);
            activity.AddStrategy(connector_strategy);

            return activity;
        }

        /// <summary>
        /// Casts to AlgorithmActivity, so it works only for blocks this factory made. The connector
        /// starts at the block's point for position p with an endpoint bound to that block. Mouse
        /// capture sends later drag input to the connector.
        /// </summary>
        private void StartCorrectConnector(Activity activity, Position p)
        {
            ConnectorFactory connectorFactory = new ArrowConnectorFactory();
            Point point = activity.GetPoint(p);
            DesignerCanvas canvas = ((AlgorithmActivity)activity).DesingerCanvas;
            Connector connector = canvas.CoreService.OnCreateConnector(connectorFactory, new ConnectorEndpoint(activity, p), point);
            connector.CaptureMouse();
        }

        public override Activity CreateDragDemo()
        {
            Activity activity = null;
            AlgorithmActivity algorithmActivity = new AlgorithmActivity();
            // Preview only: it has no ID, MathType or canvas and is never added to a canvas;
            // ImageSource carries the thumbnail URI set by MathTypeChanged.
            algorithmActivity.ActivityID = null;
            algorithmActivity.ActivityName = base.ActivityName;
            algorithmActivity.ImageSource = ImageUri;
            algorithmActivity.FactoryID = base.FactoryID;
            activity = algorithmActivity;
            return activity;
        }

        /// <summary>
        /// Static callback required by the dependency property system; it forwards to the instance
        /// whose MathType changed.
        /// </summary>
        private static void MathType_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AlgorithmActivityFactory)d).MathTypeChanged(e);
        }

        private void MathTypeChanged(DependencyPropertyChangedEventArgs e)
        {
            // 题目 根据信号详细类型 设定其工具的显示图
            string new_math_type;
            if (e.NewValue != null)
                new_math_type = e.NewValue.ToString();
            else
                new_math_type = null;
            // A null, empty or whitespace type leaves ImageUri and Thumb as they were.
            if (!string.IsNullOrWhiteSpace(new_math_type))
            {
                ImageUri = GROUP_DETAILTYPE.GetImageUri(new_math_type);

                AlgorithmActivityFactory algorithmActivityFactory = this;
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                // Built from the URI just stored, so ImageUri and Thumb stay in step;
                // RelativeOrAbsolute accepts both relative and absolute forms.
                image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(ImageUri, UriKind.RelativeOrAbsolute));
                algorithmActivityFactory.Thumb = image;
            }
        }
    }
}
