/*
 * Holds a route segment made from a corner, whose waypoints start with that point, or from a
 * platform, whose waypoints start empty until SetSectionPath supplies them.
 */
using UnityEngine;

using System.Collections.Generic;

public class PathSection
{
	public PlatformTD Child;		//if this section is a platform
	public Vector3 KeyPoint;		//if this section a key corner

	private List<Vector3> SectionPath = new List<Vector3>();
	private int PathID = 0;

	public PathSection(Vector3 newSlowPoint)
	{
		KeyPoint = newSlowPoint;
		SectionPath.Add(KeyPoint);
	}
	public PathSection(PlatformTD newChild)
	{
		Child = newChild;
	}

	public void SetSectionPath(List<Vector3> tempList, int tempID)
	{
		// Stores the caller's list itself, not a copy.
		SectionPath = tempList;
		PathID = tempID;
	}
	public List<Vector3> GetSectionPath()
	{
		return SectionPath;
	}
	public int GetPathID()
	{
		return PathID;
	}
}
