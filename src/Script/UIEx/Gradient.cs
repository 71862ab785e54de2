/*
 * UI mesh effect that recolours a Graphic's vertices with a vertical gradient. ModifyMesh expands
 * the mesh into a triangle list, and ApplyGradient finds the lowest and highest vertex and blends
 * each vertex from bottomColor to topColor by its height. The list is then written back as the new
 * mesh.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    /// <summary>
    /// 顶部颜色
    /// </summary>
    [SerializeField]
    private Color32 topColor = Color.white;
    /// <summary>
    /// 底部颜色
    /// </summary>
    [SerializeField]
    private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        // When the effect is inactive, the mesh is left as generated.
        if (!IsActive())
        {
            return;
        }

        var vertexList = new List<UIVertex>();
        // The stream lists each triangle's vertices separately, which is why the mesh is rebuilt
        // with AddUIVertexTriangleStream.
        vh.GetUIVertexStream(vertexList);

        ApplyGradient(vertexList, 0, vertexList.Count);

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertexList);
    }

    private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
    {
        if (vertexList.Count == 0)
        {
            return;
        }

        float bottomY, topY;
        bottomY = vertexList[0].position.y;
        topY = vertexList[0].position.y;

        for (int i = start; i < end; i++)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float offset = topY - bottomY;

        for (int i = start; i < end; i++)
        {
            UIVertex vertex = vertexList[i];
            // Example: bottomY -10, topY 30 and a vertex at 10 give t = 0.5, an even mix of the
            // two colours.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / offset);
            vertexList[i] = vertex;
        }
    }
}
