/*
 * A build platform: the spot in a battle that a tower is built on; taps to build land on its
 * collider. Units that cross it walk a grid of cells of the build grid's size laid over it; a cell
 * a tower stands on is blocked.
 */
using UnityEngine;

public class PlatformTD : MonoBehaviour {
	
	//the platform's cells as they are now, each linked to the free cells around it
	public NodeTD[] GetNodeGraph(){
		float gridSize=BuildManager.GetGridSize();
		
		Vector3 min, size;
		Collider col=GetComponent<Collider>();
		if(col!=null){
			Bounds bounds=col.bounds;
			min=bounds.min;
			size=bounds.size;
		}
		else{
			size=transform.localScale;
			min=transform.position-size/2;
		}
		
		int countX=Mathf.Max(1, (int)Mathf.Round(size.x/gridSize));
		int countZ=Mathf.Max(1, (int)Mathf.Round(size.z/gridSize));
		float stepX=size.x/countX;
		float stepZ=size.z/countZ;
		
		NodeTD[] graph=new NodeTD[countX*countZ];
		for(int x=0; x<countX; x++){
			for(int z=0; z<countZ; z++){
				Vector3 pos=new Vector3(min.x+(x+0.5f)*stepX, transform.position.y, min.z+(z+0.5f)*stepZ);
				bool walkable=Physics.OverlapSphere(pos, gridSize*0.45f, 1<<LayerManager.LayerTower()).Length==0;
				graph[x*countZ+z]=new NodeTD(pos, walkable);
			}
		}
		
		for(int x=0; x<countX; x++){
			for(int z=0; z<countZ; z++){
				NodeTD node=graph[x*countZ+z];
				for(int dx=-1; dx<=1; dx++){
					for(int dz=-1; dz<=1; dz++){
						int nx=x+dx, nz=z+dz;
						if((dx==0 && dz==0) || nx<0 || nz<0 || nx>=countX || nz>=countZ)	continue;
						NodeTD neighbour=graph[nx*countZ+nz];
						if(neighbour.walkable)	node.neighbours.Add(neighbour);
					}
				}
			}
		}
		return graph;
	}
}
