/*
 * Provides one lazily created instance that owns one of each modal service and a shared
 * ModalResourceData, and hands all services the same ModelGlobalParam. Init wires the services to
 * the project only once; later calls are ignored, even with a different project.
 */
namespace PelviFen
{
    public class ModelService
    {
        //这个类统一并且可以获取相关服务
        private static ModelService singleton;
        public static ModelService ST
        {
            get 
            {
                // Created on the first access to ST, with no locking.
                if (singleton == null)
                {
                    singleton = new ModelService();
                }
                return singleton;
            }
        }

        protected ModelGlobalParam m_ModelParam = new ModelGlobalParam();
        public ModelGlobalParam ModelParam { get { return m_ModelParam; } }
        protected ModalModelService m_ModelService = new ModalModelService();
        protected ModalDataService m_DataService = new ModalDataService();
        protected ModalShapeService m_ShapeService = new ModalShapeService();
        protected ModalResourceData m_ModalResourceData = new ModalResourceData();
        /// <summary>
        /// 运行时模态数据
        /// </summary>
        public ModalResourceData ModalResourceData
        {
            get { return m_ModalResourceData; }
        }

        /// <summary>
        /// 模型
        /// </summary>
        public IModalModel ModalModel { get { return m_ModelService; } }

        /// <summary>
        /// 数据
        /// </summary>
        public IModalData ModalData { get { return m_DataService; } }

        /// <summary>
        /// 振型
        /// </summary>
        public IModalShape ModalShape { get { return m_ShapeService; } }

        public ModelService()
        {
            // Field initializers have already run, so the services exist here. This replaces the
            // initializer's ModelGlobalParam before it is handed to the services, so all three
            // share this instance.
            m_ModelParam = new ModelGlobalParam();
            m_ModelService.ModelParam = this.ModelParam;
            m_DataService.ModelParam = ModelParam; 
            m_ShapeService.ModelParam = ModelParam;
        }
        protected bool m_bInit = false;
        public void Init(Algorithm.IProject project)
        {
            if (m_bInit)
            {
                return ;
            }
            // The flag is set before subscribing, so a second Init never subscribes the handlers
            // twice.
            m_bInit = true;
            m_ModelService.SetProject(project);
            m_DataService.SetProject(project);
            m_ShapeService.SetProject(project);
        }
    }
}
