// Stand-in for NGUI's UIPanel and UIGrid. A panel draws the widgets below it that no nearer panel
// owns; Refresh gathers them again. A grid lays its children out in cells, row after row (or
// column after column), when Reposition is called.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>The widgets this panel draws, as the last Refresh found them.</summary>
	public readonly List<UIWidget> widgets = new List<UIWidget>();

	public void Refresh()
	{
		widgets.Clear();
		foreach(UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			Transform t = w.transform;
			while(t.GetComponent<UIPanel>() == null)
				t = t.parent;
			if(t == transform)
				widgets.Add(w);
		}
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells in a row (or column) before the next one starts; 0 for one line.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>Places the children in their cells, in hierarchy order, keeping each one's z;
	/// inactive children take no cell when hideInactive is set.</summary>
	public void Reposition()
	{
		int inLine = 0, line = 0;
		foreach(Transform child in transform)
		{
			if(hideInactive && !child.gameObject.activeSelf)
				continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * inLine, -cellHeight * line, z)
				: new Vector3(cellWidth * line, -cellHeight * inLine, z);
			if(++inLine >= maxPerLine && maxPerLine > 0)
			{
				inLine = 0;
				line++;
			}
		}
	}
}
