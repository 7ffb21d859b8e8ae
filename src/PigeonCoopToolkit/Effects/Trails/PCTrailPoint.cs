/*
 * Holds a trail point's position, velocity and vertex slot, an age that grows by whatever each
 * Update call passes in, and a distance from the trail start that is only stored and returned.
 */
using UnityEngine;

/**
 * Specifies a point along a given trail at its specified location.
 */
namespace PigeonCoopToolkit.Effects.Trails
{ 
	public class PCTrailPoint
	{		
		public Vector3 Velocity, Position;
		public int VertexAddress;
	
		/** Internal time tracker. */
		float timeActive;
		/** Internal distance from start. */
		float distanceFromStart;
		
		public virtual void Update( float deltaTime )
		{			
			timeActive += deltaTime;
		}
		
		public float TimeActive(  )
		{
			return timeActive;
		}
		public void SetDistanceFromStart( float distance )
		{
			distanceFromStart = distance;
		}
		
		public float GetDistanceFromStart(  )
		{
			return distanceFromStart;
		}
	}
}
