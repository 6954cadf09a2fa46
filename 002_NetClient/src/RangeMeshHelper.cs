/*
 * Builds flat range indicators as Unity meshes. A factory method creates a GameObject and wraps it
 * in a MeshObject, which adds the renderer components, collects points for a sector or rectangle,
 * and triangulates them as a fan around the first point. The object is lifted 0.05 above the
 * parent and either parented to it or only placed in world space. Callers get back an IRangeMesh
 * for fetching or destroying the object.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RangeMeshHelper
{
    private class MeshObject : RangeMeshHelper.IRangeMesh
    {
        private Transform transform;

        private Mesh mesh;

        private MeshRenderer m_MeshRenderer;

        public List<Vector3> points;

        public Vector3[] vertices;

        public int[] triangles;

        public MeshObject(Transform _transform)
        {
            this.transform = _transform;
            this.points = new List<Vector3>();
            this.transform.gameObject.AddComponent<MeshFilter>();
            this.transform.gameObject.AddComponent<MeshRenderer>();
            this.mesh = this.transform.gameObject.GetComponent<MeshFilter>().mesh;
            this.m_MeshRenderer = this.transform.gameObject.GetComponent<MeshRenderer>();
            this.m_MeshRenderer.material = UnityEngine.Resources.Load<Material>("Materials/skillrange");
            this.mesh.Clear();
        }

        /// <summary>
        /// Points run near-left, near-right, far-right, far-left, with z from _offset to _offset +
        /// _height; for example, width 2, height 5 and offset 1 give (-1,0,1), (1,0,1), (1,0,6),
        /// (-1,0,6). They are appended to the list, not replacing it.
        /// </summary>
        public void BuildRectMesh(float _width, float _height, float _offset)
        {
            this.m_MeshRenderer.material.SetFloat("_Discard", _offset);
            Vector3 forward = Vector3.forward;
            float halfWidth = _width * 0.5f;
            Vector3 nearLeft = _offset * forward + new Vector3(-halfWidth, 0f, 0f);
            Vector3 nearRight = _offset * forward + new Vector3(halfWidth, 0f, 0f);
            Vector3 farRight = nearRight + new Vector3(0f, 0f, _height);
            Vector3 farLeft = nearLeft + new Vector3(0f, 0f, _height);
            this.points.Add(nearLeft);
            this.points.Add(nearRight);
            this.points.Add(farRight);
            this.points.Add(farLeft);
            this.Build();
        }

        /// <summary>
        /// Uses one ray per 10 degrees plus one, centred on local +z. For example, 90 gives 10 rays
        /// and startAngle -45, then 315, then 405, so the rays run 405 to 495 and span 45 degrees
        /// either side. An angle of 60 gives 7 rays from 420 to 480. Below 10, there is one ray and
        /// no triangles.
        /// </summary>
        public void BuildCircleMesh(float _r, int _angle, float _offset)
        {
            this.m_MeshRenderer.material.SetFloat("_Discard", _offset);
            int rayCount = _angle / ANGLE_SPACE + 1;
            float startAngle = 0f;
            if (rayCount % 2 == 0)
            {
                startAngle = -(int)(rayCount * 0.5f - 1f) * 10f - 5f;
            }
            else
            {
                startAngle = -(int)(rayCount * 0.5f) * 10f;
            }
            if (startAngle < 0f)
            {
                startAngle += 360f;
            }
            startAngle += 90f;
            this.points.Add(Vector3.zero);
            for (int i = rayCount - 1; i >= 0; i--)
            {
                float d = (startAngle + i * 10f) * Mathf.PI / 180f;
                float x = Mathf.Sin(d);
                float z = -Mathf.Cos(d);
                this.points.Add(new Vector3(z, 0f, x) * _r);
            }
            this.Build();
        }

        /// <summary>
        /// Fan triangulation: n points give n - 2 triangles (0, j+2, j+1), so the rectangle yields
        /// (0,2,1) and (0,3,2). The UVs reuse each vertex's local x and z.
        /// </summary>
        private void Build()
        {
            this.triangles = new int[3 * (this.points.Count - 2)];
            this.vertices = new Vector3[this.points.Count];
            Vector2[] uvs = new Vector2[this.vertices.Length];
            for (int i = 0; i < this.points.Count; i++)
            {
                this.vertices[i] = this.points[i];
            }
            int triangleCount = this.points.Count - 2;
            for (int j = 0; j < triangleCount; j++)
            {
                this.triangles[3 * j] = 0;
                this.triangles[3 * j + 1] = j + 2;
                this.triangles[3 * j + 2] = j + 1;
            }
            for (int k = 0; k < uvs.Length; k++)
            {
                uvs[k] = new Vector2(this.vertices[k].x, this.vertices[k].z);
            }
            this.mesh.vertices = this.vertices;
            this.mesh.triangles = this.triangles;
            this.mesh.uv = uvs;
        }

        /// <summary>
        /// Unity destroys the object at the end of the frame; after that, GetGameObject returns
        /// null because the destroyed Transform compares false.
        /// </summary>
        public void Destory()
        {
            UnityEngine.Object.Destroy(this.transform.gameObject);
            this.points.Clear();
            this.points = null;
            this.vertices = null;
            this.triangles = null;
        }

        public GameObject GetGameObject()
        {
            if (this.transform)
            {
                return this.transform.gameObject;
            }
            return null;
        }
    }

    public interface IRangeMesh
    {
        GameObject GetGameObject();
        void Destory();
    }

    private const int ANGLE_SPACE = 10;

    /// <summary>
    /// _angle is truncated to whole degrees. Without _modify_parent, the mesh is only placed at the
    /// matching world spot with the parent's current rotation, and it does not follow later moves.
    /// </summary>
    public static RangeMeshHelper.IRangeMesh CreateRangeMeshInCircle(Transform _parent, float _r, float _angle, float _offset = 0f, bool _modify_parent = true, float _pos_offset = 0f)
    {
        GameObject gameObject = new GameObject();
        RangeMeshHelper.MeshObject meshObject = new RangeMeshHelper.MeshObject(gameObject.transform);
        meshObject.BuildCircleMesh(_r, (int)_angle, _offset);
        // SetParent keeps the world rotation by default, so the copied rotation leaves a parented
        // mesh with zero local rotation.
        gameObject.transform.rotation = _parent.transform.rotation;
        if (_modify_parent)
        {
            gameObject.transform.SetParent(_parent);
            gameObject.transform.localPosition = new Vector3(0f, 0.05f, 0f) + Vector3.forward * _pos_offset;
        }
        else
        {
            gameObject.transform.position = new Vector3(_parent.position.x, _parent.position.y + 0.05f, _parent.position.z) + _parent.transform.forward * _pos_offset;
        }
        return meshObject;
    }

    /// <summary>
    /// Same placement as the circle version but with no forward shift; any forward offset comes
    /// from the points themselves.
    /// </summary>
    public static RangeMeshHelper.IRangeMesh CreateRangeMeshInRect(Transform _parent, float _width, float _height, float _offset = 0f, bool _modify_parent = true)
    {
        GameObject gameObject = new GameObject();
        RangeMeshHelper.MeshObject meshObject = new RangeMeshHelper.MeshObject(gameObject.transform);
        meshObject.BuildRectMesh(_width, _height, _offset);
        gameObject.transform.rotation = _parent.transform.rotation;
        if (_modify_parent)
        {
            gameObject.transform.SetParent(_parent);
            gameObject.transform.localPosition = new Vector3(0f, 0.05f, 0f);
        }
        else
        {
            gameObject.transform.position = new Vector3(_parent.position.x, _parent.position.y + 0.05f, _parent.position.z);
        }
        return meshObject;
    }
}
