/*
 * Owns one trail's ring buffer of points and a dynamic mesh with arrays sized from the same
 * capacity: two vertices per point and three indices per vertex, so capacity 50 gives 100 vertices
 * and 300 indices. Dispose destroys the mesh and clears and drops the buffer, after which the
 * trail cannot be reused.
 */
using Assets.PigeonCoopUtil;
using UnityEngine;
using System;

/**
 * Contains a circular buffer.
 */
namespace PigeonCoopToolkit.Effects.Trails
{ 
	public class PCTrail : IDisposable
	{
		public CircularBuffer< PCTrailPoint > Points;
		
		/** Internal mesh and supporting arrays. */
		public Mesh Mesh;
		public Vector3[] Vertices;			
		public Vector3[] Normals;			
		public Vector2[] UVs;					
		public Color[] Colors;				
		public int[] Indices;
		public int IndicesLength;
		
		public PCTrail( int capacity )
		{
			Mesh = new Mesh();
			Mesh.MarkDynamic();
			
			Vertices = new Vector3[ 2 * capacity ];		
			Normals = new Vector3[ 2 * capacity ];			
			UVs = new Vector2[ 2 * capacity ];					
			Colors = new Color[ 2 * capacity ];				
			Indices = new int[ 2 * capacity * 3 ];

			Points = new CircularBuffer< PCTrailPoint >( capacity );
		}

		public void Dispose ()
		{
			if( Mesh != null )
			{
				// Destroy is not allowed outside play mode, so the editor path destroys the mesh
				// at once.
				if( Application.isEditor )
				{
					UnityEngine.Object.DestroyImmediate( Mesh, true );
				}
				else
				{
					UnityEngine.Object.Destroy( Mesh );
				}
			}
			Points.Clear();
			Points = null;
		}
	}
}
