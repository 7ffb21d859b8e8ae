/*
 * Finds the shortest way between two points over a platform's grid of cells (A* over the free
 * cells, to the eight cells around each) and hands it, as the centres of the cells walked, to the
 * callback. Where no free way joins them the way is the end point alone, walked straight.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void SetPathCallbackTD(List<Vector3> path);

public class PathFinderTD {
	
	public static void GetPath(Vector3 startP, Vector3 endP, NodeTD[] graph, SetPathCallbackTD callBack){
		callBack(Search(startP, endP, graph));
	}
	
	static List<Vector3> Search(Vector3 startP, Vector3 endP, NodeTD[] graph){
		NodeTD start=Nearest(startP, graph);
		NodeTD end=Nearest(endP, graph);
		List<Vector3> path=new List<Vector3>();
		if(start==null || end==null){
			path.Add(endP);
			return path;
		}
		
		Dictionary<NodeTD, float> costTo=new Dictionary<NodeTD, float>();
		Dictionary<NodeTD, NodeTD> cameFrom=new Dictionary<NodeTD, NodeTD>();
		List<NodeTD> open=new List<NodeTD>();
		HashSet<NodeTD> closed=new HashSet<NodeTD>();
		costTo[start]=0;
		open.Add(start);
		
		while(open.Count>0){
			NodeTD current=open[0];
			foreach(NodeTD node in open){
				if(costTo[node]+Vector3.Distance(node.pos, end.pos) < costTo[current]+Vector3.Distance(current.pos, end.pos))	current=node;
			}
			if(current==end){
				for(NodeTD node=end; node!=null; node=cameFrom.ContainsKey(node) ? cameFrom[node] : null)	path.Insert(0, node.pos);
				return path;
			}
			open.Remove(current);
			closed.Add(current);
			
			foreach(NodeTD next in current.neighbours){
				if(closed.Contains(next))	continue;
				float cost=costTo[current]+Vector3.Distance(current.pos, next.pos);
				if(costTo.ContainsKey(next) && costTo[next]<=cost)	continue;
				costTo[next]=cost;
				cameFrom[next]=current;
				if(!open.Contains(next))	open.Add(next);
			}
		}
		
		path.Add(endP);
		return path;
	}
	
	//the free cell nearest to the point
	static NodeTD Nearest(Vector3 point, NodeTD[] graph){
		NodeTD nearest=null;
		foreach(NodeTD node in graph){
			if(node.walkable && (nearest==null || Vector3.Distance(node.pos, point)<Vector3.Distance(nearest.pos, point)))	nearest=node;
		}
		return nearest;
	}
}

//a cell of a platform's grid: its centre, whether a unit can walk it, and the free cells around it
public class NodeTD {
	public Vector3 pos;
	public bool walkable;
	public List<NodeTD> neighbours=new List<NodeTD>();
	
	public NodeTD(Vector3 position, bool free){
		pos=position;
		walkable=free;
	}
}
