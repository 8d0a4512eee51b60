/*
 * A UI mesh effect that recolours every vertex of a Graphic with a linear blend between two
 * colours, either vertically or horizontally. ModifyMesh first scans the vertex stream for the
 * lowest and highest coordinate on the chosen axis. It then writes one colour per vertex: EndColor
 * at the bottom or left edge, StartColor at the top or right, with Offset shifting where the blend
 * falls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
	public Type GradientType;

	[SerializeField]
	private Color32 StartColor = Color.white;

	[SerializeField]
	private Color32 EndColor = Color.black;

	[SerializeField]
	[Range(-1.5f, 1.5f)]
	public float Offset;

	public override void ModifyMesh(VertexHelper helper)
	{
		if (!IsActive() || helper.currentVertCount == 0)
			return;

		List<UIVertex> vertexList = new List<UIVertex> ();

		helper.GetUIVertexStream (vertexList);

		int count = vertexList.Count;

		switch (GradientType) {
		case Type.Vertical:
			var bottomY = vertexList [0].position.y;
			var topY = vertexList [0].position.y;
			float y = 0f;

			// Both bounds start at vertex 0, so the loop stops before index 0, and an else-if is
			// enough.
			for (int i = count - 1; i >= 1; --i) {
				y = vertexList [i].position.y;
				if (y > topY)
					topY = y;
				else if (y < bottomY)
					bottomY = y;
			}

			var uiHeight = 1f / (topY - bottomY);
			var uiVertex = new UIVertex ();

			for (int i = 0; i < helper.currentVertCount; i++) {
				helper.PopulateUIVertex (ref uiVertex, i);
				// t is the vertex's normalized height minus Offset, and Color32.Lerp clamps it to
				// 0..1. Example: a vertex halfway up with Offset 0.5 gets t = 0, which is pure
				// EndColor.
				uiVertex.color = Color32.Lerp (EndColor, StartColor, ((uiVertex.position.y - bottomY) * uiHeight - Offset));
				helper.SetUIVertex (uiVertex, i);
			}
			break;

		case Type.Horizontal:
			var leftX = vertexList [0].position.x;
			var rightX = vertexList [0].position.x;
			float x = 0f;

			for (int i = count - 1; i >= 1; --i) {
				x = vertexList [i].position.x;
				if (x > rightX)
					rightX = x;
				else if (x < leftX)
					leftX = x;
			}

			var uiWidth = 1f / (rightX - leftX);
			var uiVertex1 = new UIVertex ();

			for (int i = 0; i < helper.currentVertCount; i++) {
				helper.PopulateUIVertex (ref uiVertex1, i);
				// Same as the vertical case, with x and width in place of y and height.
				uiVertex1.color = Color32.Lerp (EndColor, StartColor, ((uiVertex1.position.x - leftX) * uiWidth - Offset));
				helper.SetUIVertex (uiVertex1, i);
			}
			break;
		default:
			break;
		}
	}

	public enum Type
	{
		Vertical = 0,
		Horizontal = 1
	}
}
