// Stand-in for the Unity engine (rendering/animation/audio/physics part): meshes.
// Nothing is drawn; a mesh keeps its vertices, triangles and uvs, and combining meshes joins them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];
        private Vector2[] m_Uv = new Vector2[0];

        public Mesh() { }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
        }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set => m_Triangles = value != null ? (int[])value.Clone() : new int[0];
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_Uv.Clone();
            set => m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0];
        }

        public int vertexCount => m_Vertices.Length;

        /// <summary>A mesh here holds one submesh.</summary>
        public int subMeshCount => 1;

        /// <summary>The box around the vertices in the mesh's own space.</summary>
        public Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
                for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
                return b;
            }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_Uv = new Vector2[0];
        }

        /// <summary>Joins the meshes into this one, each moved by its matrix, as one submesh.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();
            List<Vector2> uv = new List<Vector2>();
            foreach (CombineInstance part in combine)
            {
                if (part.mesh == null) continue;
                int offset = vertices.Count;
                foreach (Vector3 v in part.mesh.m_Vertices) vertices.Add(part.transform.MultiplyPoint3x4(v));
                foreach (int t in part.mesh.m_Triangles) triangles.Add(t + offset);
                for (int i = 0; i < part.mesh.m_Vertices.Length; i++)
                    uv.Add(i < part.mesh.m_Uv.Length ? part.mesh.m_Uv[i] : Vector2.zero);
            }
            m_Vertices = vertices.ToArray();
            m_Triangles = triangles.ToArray();
            m_Uv = uv.ToArray();
        }

        /// <summary>As above; with one submesh a mesh, the parts join alike whether or not they are merged.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine);
        }

        internal void CopyFrom(Mesh source)
        {
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
        public int subMeshIndex { get; set; }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Instanced;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set { m_Mesh = value; m_Instanced = false; }
        }

        /// <summary>Like Unity: the first read gives this filter its own copy of the shared mesh (or a new empty one).</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Instanced = true;
                }
                else if (!m_Instanced)
                {
                    Mesh copy = new Mesh();
                    copy.CopyFrom(m_Mesh);
                    copy.name = m_Mesh.name + " Instance";
                    m_Mesh = copy;
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }
}
