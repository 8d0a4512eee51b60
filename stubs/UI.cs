// Stand-in for Unity's UI: texts and images as plain state, and the mesh that a graphic hands to
// its mesh effects each frame, as Unity's UI does before it draws.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    /// <summary>A graphic's vertices (four a quad) and its triangle list (six indexes a quad).</summary>
    public class VertexHelper
    {
        List<UIVertex> vertices;
        List<int> indices;
        public VertexHelper(List<UIVertex> vertices, List<int> indices) { this.vertices = vertices; this.indices = indices; }
        public int currentVertCount { get { return vertices.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(vertices[i]);
        }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>The mesh as last built, after the mesh effects.</summary>
        public List<UIVertex> Vertices = new List<UIVertex>();
        protected virtual int QuadCount { get { return 1; } }

        /// <summary>One quad 10 wide and 20 high for each character (one for an image), left to right.</summary>
        internal void Rebuild()
        {
            BaseMeshEffect[] effects = GetComponents<BaseMeshEffect>();
            if (effects.Length == 0) return;
            List<UIVertex> verts = new List<UIVertex>();
            List<int> indices = new List<int>();
            for (int q = 0; q < QuadCount; q++)
            {
                float x = q * 10f;
                foreach (Vector2 corner in new[] { new Vector2(x, 0), new Vector2(x, 20), new Vector2(x + 10, 20), new Vector2(x + 10, 0) })
                    verts.Add(new UIVertex { position = corner, color = color });
                foreach (int i in new[] { 0, 1, 2, 2, 3, 0 }) indices.Add(q * 4 + i);
            }
            VertexHelper helper = new VertexHelper(verts, indices);
            foreach (BaseMeshEffect effect in effects) effect.ModifyMesh(helper);
            Vertices = verts;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        protected override int QuadCount { get { return text.Length; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
