/*
 * The base of the package's trail renderers: it keeps one trail (PCTrail) of the points a subclass
 * adds with AddPoint while Emit is on, each point at its distance from the trail's start; a full
 * trail drops its oldest point. Each Update ages the points (the mesh is not drawn here). Turning
 * Emit on calls OnStartEmit, so that a subclass can start afresh from where the object is.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public abstract class TrailRenderer_Base : MonoBehaviour
	{
		public int MaxNumberOfPoints = 50;

		protected Transform cachedTransform;
		protected PCTrail _activeTrail;
		private bool _emit;

		public bool Emit
		{
			get { return _emit; }
			set
			{
				if( value && !_emit )
					OnStartEmit();
				_emit = value;
			}
		}

		protected virtual void Start()
		{
			cachedTransform = transform;
			_activeTrail = new PCTrail( MaxNumberOfPoints );
		}

		protected virtual void Update()
		{
			foreach( PCTrailPoint point in _activeTrail.Points )
				point.Update( Time.deltaTime );
		}

		protected abstract void OnStartEmit();

		/** The defaults the editor gives a newly added trail. */
		protected virtual void Reset()
		{
			MaxNumberOfPoints = 50;
		}

		protected void AddPoint( PCTrailPoint newPoint, Vector3 pos )
		{
			newPoint.Position = pos;
			int count = _activeTrail.Points.Count;
			if( count > 0 )
			{
				PCTrailPoint last = _activeTrail.Points[ count - 1 ];
				newPoint.SetDistanceFromStart( last.GetDistanceFromStart() + Vector3.Distance( last.Position, pos ) );
			}
			_activeTrail.Points.Add( newPoint );
		}
	}
}
