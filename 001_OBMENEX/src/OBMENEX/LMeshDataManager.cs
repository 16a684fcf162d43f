namespace OBMENEX
{
    /// <summary>
    /// Holds one mesh pair per projection, made on first use in a scene; each right mesh is a
    /// clone of its left one with its own object.
    /// </summary>
    public class LMeshDataManager
    {
        private static LMeshDataManager instance = null;

        public static LMeshDataManager Instance()
        {
            if (instance == null)
            {
                instance = new LMeshDataManager();
            }
            return instance;
        }

        private PanorameSphereMesh m_360SphereLeft, m_360SphereRight;
        private PanorameHalfSphereMesh m_180SphereLeft, m_180SphereRight;
        private PanorameHalfCylinderMesh m_360CylinderLeft, m_360CylinderRight;
        private PanoramePlaneMesh m_PlaneLeft, m_PlaneRight;
        private PanorameLiGuangMesh m_LiGuangLeft, m_LiGuangRight;
        private PanorameCubeMesh m_CubeLeft, m_CubeRight;

        /// <summary>
        /// The objects belong to the scene that made them; after a scene load they are made again.
        /// </summary>
        private static bool Gone(PBaseMesh mesh)
        {
            return mesh == null || mesh.OrgMeshObj == null;
        }

        private static string RightName(PBaseMesh left)
        {
            return left.OrgMeshObj.name.Replace("_Left", "") + "_Right";
        }

        public PanorameSphereMesh P360SphereMeshLeft
        {
            get { if (Gone(m_360SphereLeft)) m_360SphereLeft = new PanorameSphereMesh(); return m_360SphereLeft; }
        }
        public PanorameSphereMesh P360SphereMeshRight
        {
            get { if (Gone(m_360SphereRight)) m_360SphereRight = new PanorameSphereMesh(P360SphereMeshLeft, RightName(P360SphereMeshLeft)); return m_360SphereRight; }
        }
        public PanorameHalfSphereMesh P180SphereMeshLeft
        {
            get { if (Gone(m_180SphereLeft)) m_180SphereLeft = new PanorameHalfSphereMesh(); return m_180SphereLeft; }
        }
        public PanorameHalfSphereMesh P180SphereMeshRight
        {
            get { if (Gone(m_180SphereRight)) m_180SphereRight = new PanorameHalfSphereMesh(P180SphereMeshLeft, RightName(P180SphereMeshLeft)); return m_180SphereRight; }
        }
        public PanorameHalfCylinderMesh P360CylinderMeshLeft
        {
            get { if (Gone(m_360CylinderLeft)) m_360CylinderLeft = new PanorameHalfCylinderMesh(); return m_360CylinderLeft; }
        }
        public PanorameHalfCylinderMesh P360CylinderMeshRight
        {
            get { if (Gone(m_360CylinderRight)) m_360CylinderRight = new PanorameHalfCylinderMesh(P360CylinderMeshLeft, RightName(P360CylinderMeshLeft)); return m_360CylinderRight; }
        }
        public PanoramePlaneMesh PNormalPlaneMeshLeft
        {
            get { if (Gone(m_PlaneLeft)) m_PlaneLeft = new PanoramePlaneMesh(); return m_PlaneLeft; }
        }
        public PanoramePlaneMesh PNormalPlaneMeshRight
        {
            get { if (Gone(m_PlaneRight)) m_PlaneRight = new PanoramePlaneMesh(PNormalPlaneMeshLeft, RightName(PNormalPlaneMeshLeft)); return m_PlaneRight; }
        }
        public PanorameLiGuangMesh PLiGuangMeshLeft
        {
            get { if (Gone(m_LiGuangLeft)) m_LiGuangLeft = new PanorameLiGuangMesh(); return m_LiGuangLeft; }
        }
        public PanorameLiGuangMesh PLiGuangRight
        {
            get { if (Gone(m_LiGuangRight)) m_LiGuangRight = new PanorameLiGuangMesh(PLiGuangMeshLeft, RightName(PLiGuangMeshLeft)); return m_LiGuangRight; }
        }
        public PanorameCubeMesh PCubeMeshLeft
        {
            get { if (Gone(m_CubeLeft)) m_CubeLeft = new PanorameCubeMesh(); return m_CubeLeft; }
        }
        public PanorameCubeMesh PCubeMeshRight
        {
            get { if (Gone(m_CubeRight)) m_CubeRight = new PanorameCubeMesh(PCubeMeshLeft, RightName(PCubeMeshLeft)); return m_CubeRight; }
        }
    }
}
