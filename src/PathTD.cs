/*
 * A creeps' path: the waypoints walked in turn, the first being where creeps come in and the last
 * where they get through to the player. A waypoint that is a build platform is a stretch of the
 * path whose way across is searched over the platform's grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathTD : MonoBehaviour {
	public Transform[] ࡉ;
	
	private List<PathSection> path;
	private int searchCount;
	
	//the path in sections, one a waypoint: a corner is walked to straight, a platform crossed by the
	//way found on its grid from the waypoint before it to the one after it
	public List<PathSection> GetPath(){
		if(path!=null)	return path;
		
		path=new List<PathSection>();
		for(int i=0; i<ࡉ.Length; i++){
			PlatformTD platform=ࡉ[i].GetComponent<PlatformTD>();
			if(platform==null){
				path.Add(new PathSection(ࡉ[i].position));
				continue;
			}
			
			PathSection section=new PathSection(platform);
			path.Add(section);
			Vector3 from=ࡉ[Mathf.Max(0, i-1)].position;
			Vector3 to=ࡉ[Mathf.Min(ࡉ.Length-1, i+1)].position;
			PathFinderTD.GetPath(from, to, platform.GetNodeGraph(), delegate(List<Vector3> way){
				searchCount+=1;
				section.SetSectionPath(way, searchCount);
			});
		}
		return path;
	}
}
