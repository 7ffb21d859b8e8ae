/*
 * Serializable appearance settings a trail renderer reads: how long points live, whether size and
 * colour follow each point's age or its place along the trail, how far the material stretches
 * before tiling, and whether sprites face a fixed forward vector, local or world, instead of one
 * taken from point spacing.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	/// <summary>
	/// The attribute lets Unity save these fields with any component that holds this class as a
	/// field.
	/// </summary>
	[System.Serializable]
	public class PCTrailRendererData
	{
		/** Lifetime of a trail point */
		public float Lifetime = 1.0f;		
		
		/**
		 * Material for the trail
		 */
		public Material TrailMaterial;
		
		/**
		 * A curve determining the size of the trail based on its age.
		 */
		public AnimationCurve SizeOverLife = new AnimationCurve();
		
		/** Gradient determining the color of the trail based on its age. */
		public Gradient ColorOverLife;
		
		/** Determines whether the size of the trail segments should be based on life, or length of the trail. */
		public bool StretchSizeToFit;
		
		/** Determines whether the gradient color should be based on life, or length of the trail. */
		public bool StretchColorToFit;
		
		/** The length of the material */
		public float MaterialTileLength;
		
		/**
		 * Determines whether a custom forward direction override is used to determine the orientation of the sprites.
		 * By default, the forward directions are calculated from the spacing between the points.
		 */
		public bool UseForwardOverride;
		
		/** The custom override used for trail forward calculation.*/
		public Vector3 ForwardOverride;
		
		/** Determines whether the forward vector is based locally, or in world space. */
		public bool ForwardOverrideRelative; 
	}
}
