// 替身：Unity UI（UnityEngine.UI 与 UnityEngine.EventSystems），只含游戏调用的成员，不渲染。
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        /// <summary>生成 100×100 的四边形网格，并依次交给本物体上的网格特效</summary>
        public VertexHelper BuildMesh()
        {
            var vh = new VertexHelper();
            // The quad is fixed whatever the RectTransform size or text, whereas Unity builds a
            // Graphic's mesh from its rect and, for Text, from its glyphs.
            var corners = new[] { new Vector3(-50, -50, 0), new Vector3(-50, 50, 0), new Vector3(50, 50, 0), new Vector3(50, -50, 0) };
            vh.AddUIVertexTriangleStream(new[] { 0, 1, 2, 2, 3, 0 }.Select(i => new UIVertex { position = corners[i], color = Color.white }).ToList());
            foreach (BaseMeshEffect effect in gameObject.components.OfType<BaseMeshEffect>()) effect.ModifyMesh(vh);
            return vh;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class RawImage : Graphic { public Texture texture; }
    public class Image : Graphic { public float fillAmount = 1; }

    public abstract class BaseMeshEffect : EventSystems.UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        public void GetUIVertexStream(List<UIVertex> stream) => stream.AddRange(vertices);
        public void Clear() => vertices.Clear();
        public void AddUIVertexTriangleStream(List<UIVertex> stream) => vertices.AddRange(stream);
    }
}
