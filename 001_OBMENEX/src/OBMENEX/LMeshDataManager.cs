/*
 * Keeps one left and one right mesh object for each of the six projection shapes, made lazily when
 * a getter is first read. Every getter goes through Make, which builds the mesh again when its
 * object has been destroyed, so a getter read after a scene load returns a fresh object in the
 * current scene. Each right getter reads its left getter first, so the left member is made or
 * remade before the right one is cloned from its mesh and named after it.
 */
namespace OBMENEX
{
    /// <summary>
    /// Holds one mesh pair per projection, made on first use in a scene; each right mesh is a
    /// clone of its left one with its own object.
    /// </summary>
    public class LMeshDataManager
    {
        private static LMeshDataManager instance = null;

        /// <summary>
        /// Made on the first call and kept for the rest of the process; only the mesh objects
        /// inside it are rebuilt, per scene.
        /// </summary>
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
        private static T Make<T>(ref T mesh, System.Func<T> create) where T : PBaseMesh
        {
            // OrgMeshObj compares equal to null once Unity has destroyed the object on a scene
            // change, so the stale wrapper is replaced by calling create.
            if (mesh == null || mesh.OrgMeshObj == null)
            {
                mesh = create();
            }
            return mesh;
        }

        private static string RightName(PBaseMesh left)
        {
            // For example the left cube object Projectee_Cube_Left becomes Projectee_Cube_Right; a
            // name without _Left just gets _Right appended.
            return left.OrgMeshObj.name.Replace("_Left", "") + "_Right";
        }

        public PanorameSphereMesh P360SphereMeshLeft
        {
            get { return Make(ref m_360SphereLeft, () => new PanorameSphereMesh()); }
        }
        public PanorameSphereMesh P360SphereMeshRight
        {
            // The clone is built from the current left mesh, so the right eye starts with the same
            // vertices and UVs but has its own Mesh and object.
            get { return Make(ref m_360SphereRight, () => new PanorameSphereMesh(P360SphereMeshLeft, RightName(P360SphereMeshLeft))); }
        }
        public PanorameHalfSphereMesh P180SphereMeshLeft
        {
            get { return Make(ref m_180SphereLeft, () => new PanorameHalfSphereMesh()); }
        }
        public PanorameHalfSphereMesh P180SphereMeshRight
        {
            get { return Make(ref m_180SphereRight, () => new PanorameHalfSphereMesh(P180SphereMeshLeft, RightName(P180SphereMeshLeft))); }
        }
        public PanorameHalfCylinderMesh P360CylinderMeshLeft
        {
            get { return Make(ref m_360CylinderLeft, () => new PanorameHalfCylinderMesh()); }
        }
        public PanorameHalfCylinderMesh P360CylinderMeshRight
        {
            get { return Make(ref m_360CylinderRight, () => new PanorameHalfCylinderMesh(P360CylinderMeshLeft, RightName(P360CylinderMeshLeft))); }
        }
        public PanoramePlaneMesh PNormalPlaneMeshLeft
        {
            get { return Make(ref m_PlaneLeft, () => new PanoramePlaneMesh()); }
        }
        public PanoramePlaneMesh PNormalPlaneMeshRight
        {
            get { return Make(ref m_PlaneRight, () => new PanoramePlaneMesh(PNormalPlaneMeshLeft, RightName(PNormalPlaneMeshLeft))); }
        }
        public PanorameLiGuangMesh PLiGuangMeshLeft
        {
            get { return Make(ref m_LiGuangLeft, () => new PanorameLiGuangMesh()); }
        }
        public PanorameLiGuangMesh PLiGuangRight
        {
            get { return Make(ref m_LiGuangRight, () => new PanorameLiGuangMesh(PLiGuangMeshLeft, RightName(PLiGuangMeshLeft))); }
        }
        public PanorameCubeMesh PCubeMeshLeft
        {
            get { return Make(ref m_CubeLeft, () => new PanorameCubeMesh()); }
        }
        public PanorameCubeMesh PCubeMeshRight
        {
            get { return Make(ref m_CubeRight, () => new PanorameCubeMesh(PCubeMeshLeft, RightName(PCubeMeshLeft))); }
        }
    }
}
