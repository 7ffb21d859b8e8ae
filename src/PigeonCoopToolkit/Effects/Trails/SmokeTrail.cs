/*
 * Sets Emit each frame from the linked hero's attacking or skill firing, or from the linked
 * creep's target or attacking. While emitting, it sums the distance moved and adds a point at the
 * previous position whenever the sum reaches MinimumDistance, before the base trail update runs.
 * SmokeTrailPoint also drifts its position by its velocity on each update.
 */
using UnityEngine;
 
namespace PigeonCoopToolkit.Effects.Trails
{ 
	public class SmokeTrailPoint : PCTrailPoint
	{
		public Vector3 Velocity;
		
		public override void Update( float deltaTime )
		{
			base.Update( deltaTime );
			
			Position += Velocity * deltaTime;
		}
	}
	
	public class Trail : TrailRenderer_Base
	{
		public UnitHero _hero;
		public UnitCreepAttack _creep;

		/**
		 * The minumum distance that must be traveled before a new point is added.
		 */
		public float MinimumDistance = 0.1f;
		private Vector3 lastPosition;

		/** The distance traveled since the last point was added. */
		float distanceTraveled;

		protected override void Start()
		{
			base.Start();
			lastPosition = cachedTransform.position;
		}
		
		protected override void Update()
		{
			if (_hero != null)
			{
				Emit = _hero.attacking || _hero.PS.FiringSkill;
			}
			if (_creep != null)
			{
				// If both references are set, this later check decides Emit.
				Emit = _creep.HasTarget || _creep.thisUnit.attacking;
			}
			
			if( Emit )
			{
				distanceTraveled += Vector3.Distance( cachedTransform.position, lastPosition );

				// E.g. with 0.1, moves of 0.04, 0.04 and 0.03 add one point on the third frame and
				// restart the sum at zero.
				if( distanceTraveled != 0  && distanceTraveled >= MinimumDistance )
				{	//	Add a new point at the last recorded position.
				    AddPoint( new PCTrailPoint( ), lastPosition );
					
					distanceTraveled = 0;
				}
				
				lastPosition = cachedTransform.position;
			}
			
			base.Update ();
		}

		protected override void OnStartEmit()
		{
			//	Important to reset this, otherwise we could have huge trial segments between one last and new position
			lastPosition = cachedTransform.position;
			distanceTraveled = 0;
		}
		
		
		protected override void Reset ()
		{
			base.Reset ();

			MinimumDistance = 0.1f;
		}
	}
}
