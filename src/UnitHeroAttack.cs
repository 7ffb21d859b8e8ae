/*
 * Runs a hero or soldier's fighting each frame: it finds a target, closes to reach, turns to face
 * it and times attacks, or, for a support unit, keeps its buff on nearby friendly units. Awake
 * links it to the UnitHero on the same object, and OnEnable restarts the coroutines. ScanForTarget
 * picks and drops targets, Update moves and turns toward the target and raises inCooldown and
 * canAttack, and AttackRoutine strikes only while both are up. Player orders reuse the target
 * field: a hidden marker object is placed at the goal and made the target, and ForceMoving is set
 * so the move branches walk to it and then end the order. ApplyEffect deals damage, stun and
 * knockback and may draw the hit creep onto this unit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UnitHero))]
public class UnitHeroAttack : MonoBehaviour
{
	/// <summary>
	/// Attacking is entered once a StopNAttack melee unit is in reach and facing its target, or
	/// when the forward ray of the other melee mode hits an enemy layer. ScanForTarget and that ray
	/// branch set it back to OutOfRange.
	/// </summary>
	private enum _MeleeState
	{
		OutOfRange,
		Attacking
	}
	
	/// <summary>
	/// signature of the shared static buff event; the argument is the attack component raising it.
	/// </summary>
	public delegate void BuffHandler(UnitHeroAttack other);
	
	public UnitHero thisUnit;
	
	public _AttackHeroType type;
	
	private UnitHeroAttack._MeleeState state;
	
	public _TargetingA targetArea;
	
	public _TargetMode targetMode;
	
	public Transform turretObject;
	
	public bool AttackHighPrioFirst = true;
	
	public bool shakeCamera = true;
	
	public float meleeAttackRange = 2f;
	
	public float frontalConeAngle = 35f;
	
	/// <summary>
	/// true means the attack loop may strike. Update raises it once the unit faces its target and
	/// lowers it when the unit turns away or loses reach; AttackRoutine checks it before every
	/// swing.
	/// </summary>
	public bool inCooldown;
	
	public _AttackMode attackMode;
	
	public Unit target;
	
	/// <summary>
	/// distance to the current target, floored at this unit's own beenAttackedRadious, recomputed
	/// on each ScanForTarget pass.
	/// </summary>
	private float lastAttackRange;
	
	public _AttackMethod attackMethod;
	
	/// <summary>
	/// projectile spawn points. AttackRoutine puts the unit's own transform here when the array is
	/// empty, and ApplyEffect(Unit) divides damage by the count, so damage 30 with 3 points deals
	/// 10 per hit.
	/// </summary>
	public Transform[] shootPos = new Transform[0];
	
	/// <summary>
	/// when no attack is possible, Precise checks again next frame; any other value waits a full
	/// cooldown before checking again.
	/// </summary>
	public _CDTracking cdTracking;
	
	public float shakeCameraChance;
	
	public GameObject shootObject;
	
	public float cooldown;
	
	public float damage;
	
	public float aoeRadius;
	
	public float stun;
	
	public BuffStat buff;
	
	public float range = 5f;
	
	public HitBack hitBack = new HitBack();
	
	public HitFly hitFly = new HitFly();
	
	private int tempTargetMode = -1;
	
	private float recalCuTL = 4f;
	
	private int tempAttackMode = 1;
	
	/// <summary>
	/// probability from 0 to 1 that an attack plays its sound; 0.85 sounds on about 85 of every 100
	/// attacks.
	/// </summary>
	public float sfxChance = 0.85f;
	
	/// <summary>
	/// true plays the sound as the swing starts, false plays it after the hit is applied.
	/// </summary>
	public bool playAtkFxAtStart;
	
	public AudioClip[] attackSound;
	
	public AnimationClip animationIdle;
	
	public AnimationClip animationAttack;
	
	public AnimationClip[] animationAttacks;
	
	public float[] aniAttackTimeOffsets;
	
	public int atkSoundIndex;
	
	/// <summary>
	/// delay between starting the attack animation and applying the hit. AttackRoutine subtracts it
	/// from the wait that follows, so with cooldown 1 and offset 0.1 the cycle is 0.1 then 0.9
	/// seconds, one second in all.
	/// </summary>
	public float aniAttackTimeOffset = 0.1f;
	
	public int atkFlyAnimID = -1;
	
	public GameObject moveTargetPrefab;
	
	/// <summary>
	/// marker object built once in Awake and then shown or hidden by SpawnTargetObj and
	/// UnSpawnTargetObj; its Unit component becomes forceMoveTarget.
	/// </summary>
	public GameObject moveTargetObj;
	
	/// <summary>
	/// while target equals this, the unit is walking to a player-chosen point instead of fighting.
	/// </summary>
	private Unit forceMoveTarget;
	
	protected bool isBusy;
	
	public UnitHeroTower holdPosTarget;
	
	public ReinForcePoint holdSupport;
	
	public UnitHeroSkill hero_Skill;
	
	public bool FiringSkill;
	
	/// <summary>
	/// scratch copy of the target position flattened to this unit's height, so distance checks
	/// ignore height.
	/// </summary>
	private Vector3 target_POS;
	
	private Vector3 lastTargetPos;
	
	public bool attackStrategicPointOnly;
	
	public int damageType;
	
	/// <summary>
	/// spot the unit guards. HoldPosition orders a return once the unit is holdRange or more from
	/// it, and a chasing melee unit may dash only at targets within holdRange of it.
	/// </summary>
	public Vector3 lastHoldPos;
	
	/// <summary>
	/// time of the last press, used to tell a short tap from a longer hold.
	/// </summary>
	private float mouseDownTime;
	
	/// <summary>
	/// destination used by MoveSoldierToReinForcePoint.
	/// </summary>
	public Vector3 ReinForcePos;
	
	/// <summary>
	/// static, so every instance adds to and removes from one shared invocation list.
	/// </summary>
	private static UnitHeroAttack.BuffHandler buffHandler;
	
	public float turnTargetSpeed = 3f;
	
	private Quaternion lastRotation = Quaternion.identity;
	
	private Vector3 ignoreAxis = new Vector3(1f, 0f, 1f);
	
	/// <summary>
	/// colliders currently holding this unit's buff; SupportRoutine compares it with the colliders
	/// in range on every pass.
	/// </summary>
	private List<Collider> buffedTargets = new List<Collider>();
	
	private float holdRange = 5f;
	
	/// <summary>
	/// add and remove go straight to the shared static handler, so a subscriber hears from every
	/// instance's event.
	/// </summary>
	public static event UnitHeroAttack.BuffHandler buffE
	{
		add
		{
			UnitHeroAttack.buffHandler = (UnitHeroAttack.BuffHandler)Delegate.Combine(UnitHeroAttack.buffHandler, value);
		}
		remove
		{
			UnitHeroAttack.buffHandler = (UnitHeroAttack.BuffHandler)Delegate.Remove(UnitHeroAttack.buffHandler, value);
		}
	}
	
	/// <summary>
	/// adds this instance's Buff to the shared handler; Delegate.Remove in Disable matches by
	/// target and method, so the new delegate there still removes this one.
	/// </summary>
	private void Enable()
	{
		UnitHeroAttack.buffHandler = (UnitHeroAttack.BuffHandler)Delegate.Combine(UnitHeroAttack.buffHandler, new UnitHeroAttack.BuffHandler(this.Buff));
	}
	
	private void Disable()
	{
		UnitHeroAttack.buffHandler = (UnitHeroAttack.BuffHandler)Delegate.Remove(UnitHeroAttack.buffHandler, new UnitHeroAttack.BuffHandler(this.Buff));
	}
	
	private void Buff(UnitHeroAttack other)
	{
	}
	
	/// <summary>
	/// looks up UnitHero and registers this component on it as PS, hands over animations, creates
	/// the move marker and links the skill component back to this.
	/// </summary>
	private void Awake()
	{
		this.thisUnit = base.gameObject.GetComponent<UnitHero>();
		this.thisUnit.PS = this;
		if (this.thisUnit == null)
		{
			return;
		}
		// a filled animation array takes precedence over the single attack clip.
		if (this.animationAttacks.Length > 0)
		{
			this.thisUnit.SetAttackAnimation(this.animationAttacks);
		}
		else if (this.animationAttack != null)
		{
			this.thisUnit.SetAttackAnimation(this.animationAttack);
		}
		if (this.animationIdle != null)
		{
			this.thisUnit.SetIdleAnimation(this.animationIdle);
		}
		if (this.shootObject != null)
		{
			ObjectPoolManager.New(this.shootObject, 1);
		}
		if (this.moveTargetPrefab != null)
		{
			// the marker is created at the unit's position and hidden at once; it is shown only
			// while an order needs it, and lastHoldPos starts at the spawn point.
			this.moveTargetObj = (UnityEngine.Object.Instantiate(this.moveTargetPrefab, base.transform.position, Quaternion.identity) as GameObject);
			this.lastHoldPos = base.transform.position;
			this.UnSpawnTargetObj();
		}
		this.hero_Skill = base.GetComponent<UnitHeroSkill>();
		if (this.hero_Skill)
		{
			// lets the skill component reach this attack component.
			this.hero_Skill.atk = this;
		}
	}
	
	private void Start()
	{
	}
	
	/// <summary>
	/// each frame: an abnormal state blocks attacking, then taps are handled, then, for attack
	/// units only, the unit steers by attack method and mode. Support units only handle taps here.
	/// </summary>
	private void Update()
	{
		// while InUnNormalState holds, canAttack stays false and taps are not read.
		if (this.thisUnit.InUnNormalState())
		{
			this.thisUnit.canAttack = false;
			return;
		}
		this.CheckTapOnHero();
		if (this.type == _AttackHeroType.Attack)
		{
			if (this.target != null)
			{
				if (this.attackMethod == _AttackMethod.Melee)
				{
					if (this.attackMode == _AttackMode.StopNAttack)
					{
						// the larger of own melee reach and the target's beenAttackedRadious, so
						// large targets are hit from further off; range 2 against radius 3 gives
						// 3.
						float reach = Mathf.Max(this.meleeAttackRange, this.target.beenAttackedRadious);
						bool tooFar = false;
						this.target_POS = this.target.cachedTransform.position;
						this.target_POS.y = this.thisUnit.cachedTransform.position.y;
						// while force moving the target is the marker, so arrival means within 0.5
						// rather than within attack reach.
						if (this.thisUnit.ForceMoving)
						{
							tooFar = (Vector3.Distance(this.thisUnit.cachedTransform.position, this.target_POS) >= 0.5f);
						}
						else
						{
							tooFar = (Vector3.Distance(this.thisUnit.cachedTransform.position, this.target_POS) >= reach);
						}
						if (tooFar)
						{
							if (this.thisUnit.ForceMoving)
							{
								this.thisUnit.canAttack = false;
								this.MoveToPoint(this.target_POS);
								this.thisUnit.ResumeMoving();
								this.thisUnit.PlayMove();
							}
							else if (!this.thisUnit.attacking && !this.FiringSkill && this.thisUnit.Aggressive)
							{
								// chasing happens only when not mid-swing, not casting a skill and
								// Aggressive.
								this.thisUnit.canAttack = false;
								this.MoveToPoint(this.target_POS);
								this.thisUnit.ResumeMoving();
								this.thisUnit.PlayMove();
								// a dash is allowed only toward a target within holdRange of
								// lastHoldPos, so it does not carry the unit away from its post.
								if (this.thisUnit.DashAble && !this.thisUnit.DashCoolingDown && Vector3.Distance(this.target_POS, this.lastHoldPos) <= this.holdRange)
								{
									this.thisUnit.ApplyDash(this.target);
								}
							}
						}
						else
						{
							if (this.thisUnit.ForceMoving)
							{
								// reached the marker: stop, end the order, hide the marker and
								// drop selection; the return skips attack setup for this frame.
								this.thisUnit.StopMoving();
								this.thisUnit.PlayIdle();
								this.target = null;
								if (this.forceMoveTarget)
								{
									this.UnSpawnTargetObj();
									this.forceMoveTarget = null;
								}
								this.thisUnit.ForceMoving = false;
								this.thisUnit.selected = false;
								return;
							}
							this.thisUnit.canAttack = true;
							bool facingTarget = false;
							// the unit turns toward a target that is not dashing at
							// turnTargetSpeed and counts as facing it within 30 degrees. A dashing
							// target leaves facingTarget false, so no attack starts this frame.
							if (!this.target.dashing)
							{
								Quaternion to = Quaternion.LookRotation(this.target.cachedTransform.position - this.thisUnit.cachedTransform.position);
								to.eulerAngles = new Vector3(0f, to.eulerAngles.y, 0f);
								this.thisUnit.cachedTransform.rotation = Quaternion.Slerp(this.thisUnit.cachedTransform.rotation, to, this.turnTargetSpeed * Time.deltaTime);
								facingTarget = (Quaternion.Angle(to, this.thisUnit.cachedTransform.rotation) <= 30f);
							}
							this.thisUnit.StopMoving();
							this.thisUnit.PlayIdle();
							// entering Attacking stops the current animation and raises inCooldown
							// once; later frames do not raise it again here.
							if (this.state != UnitHeroAttack._MeleeState.Attacking && facingTarget)
							{
								this.thisUnit.StopAnimation();
								this.state = UnitHeroAttack._MeleeState.Attacking;
								this.inCooldown = true;
							}
						}
					}
					else
					{
						// other melee modes cast a ray forward from one unit up; anything on the
						// target layers within reach starts attacking, and a miss ends it.
						LayerMask layerMask = this.GetTargetMask();
						float reach = Mathf.Max(this.meleeAttackRange, this.target.beenAttackedRadious);
						if (Physics.Raycast(this.thisUnit.cachedTransform.position + new Vector3(0f, 1f, 0f), this.thisUnit.cachedTransform.forward, reach, layerMask))
						{
							if (this.state != UnitHeroAttack._MeleeState.Attacking)
							{
								this.state = UnitHeroAttack._MeleeState.Attacking;
								this.inCooldown = true;
							}
						}
						else if (this.state == UnitHeroAttack._MeleeState.Attacking)
						{
							this.state = UnitHeroAttack._MeleeState.OutOfRange;
							this.inCooldown = false;
						}
					}
				}
				else if (this.attackMethod == _AttackMethod.Range)
				{
					if (this.turretObject != null)
					{
						// the turret aims along the full 3D direction, pitch included, at ten
						// times frame time; within 10 degrees it enables firing.
						Quaternion quaternion = Quaternion.LookRotation(this.target.cachedTransform.position - this.thisUnit.cachedTransform.position);
						this.turretObject.rotation = Quaternion.Slerp(this.turretObject.rotation, quaternion, Time.deltaTime * 10f);
						if (Quaternion.Angle(quaternion, this.turretObject.rotation) < 10f)
						{
							this.inCooldown = true;
							this.thisUnit.canAttack = true;
						}
						else
						{
							this.inCooldown = false;
						}
						if (this.attackMode == _AttackMode.StopNAttack)
						{
							// in StopNAttack the body also turns, but only around the vertical
							// axis, since the look point is flattened.
							Vector3 position = this.target.cachedTransform.position;
							position.y = this.thisUnit.cachedTransform.position.y;
							quaternion = Quaternion.LookRotation(position - this.thisUnit.cachedTransform.position);
							this.thisUnit.cachedTransform.rotation = Quaternion.Slerp(this.thisUnit.cachedTransform.rotation, quaternion, 10f * Time.deltaTime);
						}
					}
					else if (this.attackMode == _AttackMode.StopNAttack)
					{
						// ranged StopNAttack without a turret casts a ray half a unit up. The unit
						// walks only when nothing is on the ray and the target is beyond reach;
						// range 5 with a target at 7 and a clear ray means walking.
						LayerMask layerMask = this.GetTargetMask();
						float reach = Mathf.Max(this.range, this.target.beenAttackedRadious);
						bool targetAhead = Physics.Raycast(this.thisUnit.cachedTransform.position + new Vector3(0f, 0.5f, 0f), this.thisUnit.cachedTransform.forward, reach, layerMask);
						bool tooFar = false;
						if (this.thisUnit.ForceMoving)
						{
							// as in melee, force-move arrival is within 0.5 of the marker.
							tooFar = (Vector3.Distance(this.thisUnit.cachedTransform.position, this.target.cachedTransform.position) > 0.5f);
						}
						else
						{
							tooFar = (Vector3.Distance(this.thisUnit.cachedTransform.position, this.target.cachedTransform.position) > reach);
						}
						if (!targetAhead && tooFar)
						{
							this.thisUnit.canAttack = false;
							this.MoveToPoint(this.target.cachedTransform.position);
							this.thisUnit.ResumeMoving();
							this.thisUnit.PlayMove();
						}
						else if (this.thisUnit.ForceMoving)
						{
							// reached the marker: stop, end the order and skip aiming this frame.
							this.thisUnit.StopMoving();
							this.thisUnit.PlayIdle();
							this.target = null;
							if (this.moveTargetObj)
							{
								this.UnSpawnTargetObj();
							}
							this.thisUnit.ForceMoving = false;
							return;
						}
						// in position: stop, turn toward the flattened target position, and fire
						// once within 10 degrees.
						this.thisUnit.StopMoving();
						this.thisUnit.PlayIdle();
						Vector3 position = this.target.cachedTransform.position;
						position.y = this.thisUnit.cachedTransform.position.y;
						Quaternion quaternion = Quaternion.LookRotation(position - this.thisUnit.cachedTransform.position);
						this.thisUnit.cachedTransform.rotation = Quaternion.Slerp(this.thisUnit.cachedTransform.rotation, quaternion, this.turnTargetSpeed * Time.deltaTime);
						if (Quaternion.Angle(this.thisUnit.cachedTransform.rotation, quaternion) <= 10f)
						{
							if (!this.inCooldown)
							{
								this.inCooldown = true;
							}
							this.thisUnit.canAttack = true;
						}
						else if (this.inCooldown)
						{
							this.inCooldown = false;
						}
					}
					else
					{
						// other ranged modes fire on the move without waiting to aim.
						if (!this.inCooldown)
						{
							this.inCooldown = true;
						}
						this.thisUnit.canAttack = true;
					}
				}
			}
			else
			{
				// no target: melee units stop and idle; ranged units do too unless dashing, and a
				// turret eases back to its local rest rotation.
				if (this.attackMethod == _AttackMethod.Melee)
				{
					this.thisUnit.StopMoving();
					this.thisUnit.PlayIdle();
				}
				else if (this.attackMethod == _AttackMethod.Range && !this.thisUnit.dashing)
				{
					this.thisUnit.StopMoving();
					this.thisUnit.PlayIdle();
					if (this.turretObject != null)
					{
						Quaternion to = Quaternion.Euler(0f, 0f, 0f);
						this.turretObject.localRotation = Quaternion.Slerp(this.turretObject.localRotation, to, Time.deltaTime * 10f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// moves one frame's step toward point. It returns true once within 0.15 of it and false
	/// otherwise, including while dashing. The step is the smaller of the remaining distance and
	/// moveSpeed times frame time times the slow modifier, so it cannot overshoot; speed 4 at 0.02
	/// seconds with no slow moves 0.08. Turning eases separately, so moving does not wait for the
	/// unit to face the point.
	/// </summary>
	public bool MoveToPoint(Vector3 point)
	{
		if (this.thisUnit.dashing)
		{
			return false;
		}
		point += this.thisUnit.dynamicOffset * this.ignoreAxis;
		point.y = this.thisUnit.cachedTransform.position.y;
		float distance = Vector3.Distance(point, this.thisUnit.cachedTransform.position);
		if (distance < 0.15f)
		{
			return true;
		}
		Quaternion to = Quaternion.LookRotation(point - this.thisUnit.cachedTransform.position);
		this.thisUnit.cachedTransform.rotation = Quaternion.Slerp(this.thisUnit.cachedTransform.rotation, to, this.turnTargetSpeed * Time.deltaTime);
		Vector3 normalized = (point - this.thisUnit.cachedTransform.position).normalized;
		this.thisUnit.cachedTransform.Translate(normalized * Mathf.Min(distance, this.thisUnit.moveSpeed * Time.deltaTime * this.thisUnit.GetSlowModifier()), Space.World);
		return false;
	}
	
	public void TurnToTarget()
	{
	}
	
	/// <summary>
	/// ends an order and also clears target, so ScanForTarget looks for a fresh target on its next
	/// pass.
	/// </summary>
	public void StopForceMoving()
	{
		this.target = null;
		this.forceMoveTarget = null;
		if (this.moveTargetObj != null)
		{
			this.UnSpawnTargetObj();
		}
		this.thisUnit.ForceMoving = false;
	}
	
	/// <summary>
	/// runs on every activation, pool reuse included. It resets orders and restarts the coroutines
	/// by name, and does nothing until the UnitHero's cached transform is set.
	/// </summary>
	private void OnEnable()
	{
		if (this.thisUnit.cachedTransform != null)
		{
			this.thisUnit.InitReset();
			this.target = null;
			this.forceMoveTarget = null;
			this.thisUnit.ForceMoving = false;
			this.holdPosTarget = null;
			this.holdSupport = null;
			if (this.moveTargetObj != null)
			{
				this.moveTargetObj.transform.position = base.transform.position;
				this.lastHoldPos = base.transform.position;
			}
			// stops old loops first so a re-enable does not leave two copies of the same coroutine
			// running.
			base.StopAllCoroutines();
			// only user-controlled heroes and hero NPCs scan for targets themselves.
			if (this.thisUnit.userControl || this.thisUnit.heroNPC)
			{
				base.StartCoroutine("ScanForTarget");
			}
			// attack units get AttackRoutine; every other type gets SupportRoutine.
			if (this.type == _AttackHeroType.Attack)
			{
				base.StartCoroutine("AttackRoutine");
			}
			else
			{
				base.StartCoroutine("SupportRoutine");
			}
		}
	}
	
	//readies a soldier just taken from the pool where it stands: it forgets the orders of its last
	//life and holds this place
	public void Reinit()
	{
		// target and the marker are not touched here; OnEnable clears those when the object is
		// enabled again.
		this.thisUnit.ForceMoving = false;
		this.thisUnit.selected = false;
		this.thisUnit.canAttack = false;
		this.state = UnitHeroAttack._MeleeState.OutOfRange;
		this.inCooldown = false;
		this.lastHoldPos = base.transform.position;
	}
	
	/// <summary>
	/// true moves the hero onto the user-control layer, which the tap raycast looks for, and shows
	/// the marker if none is held yet. False returns it to the ground or flying hero layer and
	/// hides the marker, dropping target if it was the marker. forceMoveTarget is kept, so later
	/// orders reuse it.
	/// </summary>
	public void SetUserControl(bool controlling)
	{
		if (controlling)
		{
			this.thisUnit.gameObject.layer = LayerManager.LayerHeroUserControl();
			if (this.forceMoveTarget == null)
			{
				this.SpawnTargetObj();
				this.forceMoveTarget = this.moveTargetObj.GetComponent<Unit>();
				this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
			}
		}
		else
		{
			if (!this.thisUnit.flying)
			{
				this.thisUnit.gameObject.layer = LayerManager.LayerHero();
			}
			else
			{
				this.thisUnit.gameObject.layer = LayerManager.LayerHeroF();
			}
			if (this.moveTargetObj != null)
			{
				if (this.target == this.forceMoveTarget)
				{
					this.target = null;
				}
				this.UnSpawnTargetObj();
			}
		}
	}
	
	/// <summary>
	/// builds a layer bitmask from LayerManager; Hybrid combines ground and flying creeps, and any
	/// other targetMode leaves the mask at layer 0. While force moving, only the marker layer is
	/// returned, so the Update raycasts find the marker. ScanForTarget reads this once when it
	/// starts, so later changes do not reach its scans.
	/// </summary>
	public LayerMask GetTargetMask()
	{
		LayerMask result = 1;
		if (this.targetMode == _TargetMode.Hybrid)
		{
			LayerMask mask = 1 << LayerManager.LayerCreep();
			LayerMask mask2 = 1 << LayerManager.LayerCreepF();
			result = (mask | mask2);
		}
		else if (this.targetMode == _TargetMode.Air)
		{
			result = 1 << LayerManager.LayerCreepF();
		}
		else if (this.targetMode == _TargetMode.Ground)
		{
			result = 1 << LayerManager.LayerCreep();
		}
		if (this.thisUnit.ForceMoving)
		{
			result = 1 << LayerManager.LayerHeroMoveTarget();
		}
		return result;
	}
	
	/// <summary>
	/// friendly layers for support units; Ground also covers user-controlled heroes.
	/// </summary>
	private LayerMask GetSupportTargetMask()
	{
		LayerMask result = 1;
		if (this.targetMode == _TargetMode.Hybrid)
		{
			LayerMask mask = 1 << LayerManager.LayerHero();
			LayerMask mask2 = 1 << LayerManager.LayerHeroF();
			LayerMask mask3 = 1 << LayerManager.LayerHeroUserControl();
			result = (mask | mask2 | mask3);
		}
		else if (this.targetMode == _TargetMode.Air)
		{
			result = 1 << LayerManager.LayerHeroF();
		}
		else if (this.targetMode == _TargetMode.Ground)
		{
			result = (1 << LayerManager.LayerHero() | 1 << LayerManager.LayerHeroUserControl());
		}
		return result;
	}
	
	/// <summary>
	/// waits recalCuTL seconds, then copies tempTargetMode into tempAttackMode.
	/// </summary>
	private IEnumerator Reload()
	{
		yield return new WaitForSeconds(this.recalCuTL);
		this.tempAttackMode = this.tempTargetMode;
	}
	
	/// <summary>
	/// runs every frame. Without a target it takes a pending priority unit first if
	/// AttackHighPrioFirst is set, but a search below can still replace it in the same pass. With a
	/// target it drops it once out of reach, dead or inactive.
	/// </summary>
	private IEnumerator ScanForTarget()
	{
		LayerMask layerMask = this.GetTargetMask();
		while (true)
		{
			if (this.target == null)
			{
				if (this.thisUnit.stopMoving)
				{
					this.thisUnit.PlayIdle();
				}
				if (this.AttackHighPrioFirst && this.thisUnit.hasPrioTarget)
				{
					this.target = this.thisUnit.prioUnit;
					this.thisUnit.hasPrioTarget = false;
				}
				if (this.attackStrategicPointOnly)
				{
					// checks every living unit within range; each match overwrites the last, so
					// the last one in the list wins.
					List<Unit> lifeUnits = GameControl.GetLifeUnit();
					foreach (Unit unit in lifeUnits)
					{
						if (unit != null && unit.HPAttribute.current > 0f && Vector3.Distance(this.thisUnit.cachedTransform.position, unit.cachedTransform.position) <= this.range)
						{
							this.target = unit;
							this.StopForAttack();
						}
					}
				}
				else if (this.targetArea == _TargetingA.AllAround)
				{
					// colliders are sorted by Compare so the creep that has moved furthest comes
					// first; only that one is checked, and if it is dead or has no Unit the pass
					// ends with no target.
					Collider[] colliders = Physics.OverlapSphere(this.thisUnit.cachedTransform.position, this.range, layerMask);
					if (colliders.Length > 0)
					{
						List<Collider> sorted = new List<Collider>();
						foreach (Collider col in colliders)
						{
							sorted.Add(col);
						}
						sorted.Sort(new Comparison<Collider>(this.Compare));
						Unit unit = sorted[0].gameObject.GetComponent<Unit>();
						if (unit != null && unit.HPAttribute.current > 0f)
						{
							this.target = unit;
							this.StopForAttack();
						}
					}
				}
				else if (this.targetArea == _TargetingA.FrontalCone)
				{
					// takes the first living collider within frontalConeAngle of the unit's
					// facing; 35 gives a cone 35 degrees to each side.
					Collider[] colliders = Physics.OverlapSphere(this.thisUnit.cachedTransform.position, this.range, layerMask);
					foreach (Collider col in colliders)
					{
						Quaternion rotation = Quaternion.LookRotation(col.transform.position - this.thisUnit.cachedTransform.position);
						if (Quaternion.Angle(rotation, this.thisUnit.cachedTransform.rotation) < this.frontalConeAngle)
						{
							Unit unit = col.gameObject.GetComponent<Unit>();
							if (unit != null && unit.HPAttribute.current > 0f)
							{
								this.target = unit;
								this.StopForAttack();
								break;
							}
						}
					}
				}
				else if (this.targetArea == _TargetingA.Obstacle)
				{
					// takes whatever a ray straight ahead hits first within range.
					RaycastHit hit;
					if (Physics.Raycast(this.thisUnit.cachedTransform.position, this.thisUnit.cachedTransform.forward, out hit, this.range, layerMask))
					{
						Unit unit = hit.collider.gameObject.GetComponent<Unit>();
						if (unit != null && unit.HPAttribute.current > 0f)
						{
							this.target = unit;
							this.StopForAttack();
						}
					}
				}
			}
			else
			{
				// ranged units keep a target out to 1.25 times range, so range 5 holds until 6.25.
				// While force moving the marker target is kept and only the melee state is reset.
				float distance = Vector3.Distance(this.thisUnit.cachedTransform.position, this.target.cachedTransform.position);
				this.lastAttackRange = Mathf.Max(distance, this.thisUnit.beenAttackedRadious);
				float maxRange = this.range;
				if (this.attackMethod == _AttackMethod.Range)
				{
					maxRange *= 1.25f;
				}
				if (this.lastAttackRange > maxRange || this.target.HPAttribute.current <= 0f || !this.target.gameObject.active)
				{
					if (!this.thisUnit.ForceMoving)
					{
						this.target = null;
						this.thisUnit.canAttack = false;
					}
					if (this.state == UnitHeroAttack._MeleeState.Attacking)
					{
						this.state = UnitHeroAttack._MeleeState.OutOfRange;
					}
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// in StopNAttack the unit halts on finding a target; ranged units also stop their current
	/// animation, while melee units leave that to Update.
	/// </summary>
	private void StopForAttack()
	{
		if (this.attackMode == _AttackMode.StopNAttack)
		{
			if (this.attackMethod != _AttackMethod.Melee)
			{
				this.thisUnit.StopAnimation();
			}
			this.thisUnit.StopMoving();
		}
	}
	
	/// <summary>
	/// tags the buff with this unit's ID so UnBuff removes only this source's buff. Every 0.2
	/// seconds it removes the buff from colliders that left range and adds it to new ones. While
	/// stunned or dead it checks each frame and leaves existing buffs in place.
	/// </summary>
	private IEnumerator SupportRoutine()
	{
		this.buff.ID = this.thisUnit.GetUnitID();
		LayerMask layerMask = this.GetSupportTargetMask();
		while (true)
		{
			if (!this.thisUnit.stunned && !this.thisUnit.IsDead())
			{
				Collider[] colliders = Physics.OverlapSphere(this.thisUnit.cachedTransform.position, this.range, layerMask);
				List<Collider> inRange = new List<Collider>();
				foreach (Collider col in colliders)
				{
					inRange.Add(col);
				}
				for (int i = 0; i < this.buffedTargets.Count; i++)
				{
					if (!inRange.Contains(this.buffedTargets[i]))
					{
						this.buffedTargets[i].gameObject.GetComponent<UnitHero>().UnBuff(this.buff.ID);
						this.buffedTargets.RemoveAt(i);
						// stepping i back keeps the element that shifted into slot i from being
						// skipped.
						i--;
					}
				}
				for (int j = 0; j < inRange.Count; j++)
				{
					if (!this.buffedTargets.Contains(inRange[j]))
					{
						inRange[j].gameObject.GetComponent<UnitHero>().Buff(this.buff);
						this.buffedTargets.Add(inRange[j]);
					}
				}
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// falls back to the unit's own transform as the single shoot point. Each pass tries the skill,
	/// then attacks only when target, health, inCooldown, canAttack and not force moving or
	/// mid-swing all hold.
	/// </summary>
	private IEnumerator AttackRoutine()
	{
		if (this.shootPos == null || this.shootPos.Length == 0)
		{
			this.shootPos = new Transform[1];
			this.shootPos[0] = this.thisUnit.cachedTransform;
		}
		while (true)
		{
			if (this.hero_Skill)
			{
				this.hero_Skill.FireMagic();
			}
			if (this.target != null && !this.thisUnit.stunned && !this.thisUnit.IsDead() && this.inCooldown && this.thisUnit.canAttack && !this.thisUnit.ForceMoving && !this.thisUnit.attacking)
			{
				if (this.FiringSkill)
				{
					// while a skill is firing, waits out its magicDur instead of attacking.
					yield return new WaitForSeconds(this.hero_Skill.magicDur);
				}
				else
				{
					if (UnityEngine.Random.Range(0f, 1f) < this.sfxChance && this.playAtkFxAtStart && this.attackSound != null && this.atkSoundIndex < this.attackSound.Length)
					{
						AudioManager.PlaySound(this.attackSound[this.atkSoundIndex], this.thisUnit.cachedTransform.position);
					}
					// the wind-up delay applies only when PlayAttack reports that it started.
					if (this.thisUnit.PlayAttack())
					{
						yield return new WaitForSeconds(this.aniAttackTimeOffset);
					}
					// conditions are checked again because stun, orders or skills can change
					// during the wind-up.
					if (!this.thisUnit.InUnNormalState() && this.thisUnit.canAttack && !this.thisUnit.ForceMoving && !this.FiringSkill)
					{
						if (this.attackMethod == _AttackMethod.Range)
						{
							if (this.shootObject != null)
							{
								this.ShootFromAllPositions();
							}
						}
						else if (this.attackMethod == _AttackMethod.Melee)
						{
							if (this.shootObject != null)
							{
								this.ShootFromAllPositions();
							}
							else
							{
								// melee without a projectile applies the hit directly to the
								// target.
								this.ApplyEffect(this.target);
							}
							if (this.shakeCamera)
							{
								Camera.main.GetComponent<ShakeCamera>().ShakeIt(this.shakeCameraChance);
							}
							if (this.thisUnit.attackEffect != null && this.thisUnit.attackEftPos != null)
							{
								ObjectPoolManager.Spawn(this.thisUnit.attackEffect, this.thisUnit.attackEftPos.position, Quaternion.identity);
							}
						}
						if (UnityEngine.Random.Range(0f, 1f) < this.sfxChance && !this.playAtkFxAtStart && this.attackSound != null && this.atkSoundIndex < this.attackSound.Length)
						{
							AudioManager.PlaySound(this.attackSound[this.atkSoundIndex], this.thisUnit.cachedTransform.position);
						}
					}
					// the rest of the cooldown; together with the wind-up the cycle lasts cooldown
					// seconds.
					yield return new WaitForSeconds(this.cooldown - this.aniAttackTimeOffset);
				}
			}
			else if (this.cdTracking == _CDTracking.Precise)
			{
				// Precise checks every frame, so an attack starts as soon as conditions hold;
				// otherwise the next check can be up to a cooldown away.
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(this.cooldown);
			}
		}
	}
	
	/// <summary>
	/// spawns one projectile per shoot point from the pool at that point's pose and launches it at
	/// the current target.
	/// </summary>
	private void ShootFromAllPositions()
	{
		foreach (Transform sp in this.shootPos)
		{
			GameObject obj = ObjectPoolManager.Spawn(this.shootObject, sp.position, sp.rotation);
			ShootObject shoot = obj.GetComponent<ShootObject>();
			shoot.Shoot(this.target, this, sp);
		}
	}
	
	/// <summary>
	/// full-strength hit with buff; a divider of 0 means no division.
	/// </summary>
	public void HitTarget(Vector3 originPos, Unit t)
	{
		if (t == null)
		{
			return;
		}
		this.HitTarget(originPos, t, true, 0);
	}
	
	public void HitTarget(Vector3 originPos, Unit t, bool ApplyBuff, int dmgDivider)
	{
		if (t != null && t.gameObject != null && t.gameObject.active)
		{
			this.ApplyEffect(t, ApplyBuff, dmgDivider);
		}
	}
	
	/// <summary>
	/// when dmgDivider is above 0 damage is divided by it, so 40 over 4 deals 10. With aoeRadius
	/// set, every collider on the target layers within that radius of t is damaged, t included.
	/// Stun, knockback and knock-up follow, then the creep may be drawn onto this unit.
	/// </summary>
	private void ApplyEffect(Unit t, bool applyBuff, int dmgDivider)
	{
		if (t == null || this.thisUnit.ForceMoving)
		{
			return;
		}
		if (t.gameObject.active)
		{
			if (this.damage > 0f)
			{
				this.damageType = this.thisUnit.damageType;
				if (dmgDivider > 0)
				{
					if (this.aoeRadius > 0f)
					{
						Collider[] colliders = Physics.OverlapSphere(t.cachedTransform.position, this.aoeRadius, this.GetTargetMask());
						int i = 0;
						while (i < colliders.Length)
						{
							Collider collider = colliders[i];
							Unit unit = collider.gameObject.GetComponent<Unit>();
							unit.ApplyDamage(this.damage / dmgDivider, this.damageType, this.thisUnit);
							i++;
						}
					}
					else
					{
						t.ApplyDamage(this.damage / dmgDivider, this.damageType, this.thisUnit);
					}
				}
				else if (this.aoeRadius > 0f)
				{
					Collider[] colliders = Physics.OverlapSphere(t.cachedTransform.position, this.aoeRadius, this.GetTargetMask());
					int i = 0;
					while (i < colliders.Length)
					{
						Collider collider = colliders[i];
						Unit unit = collider.gameObject.GetComponent<Unit>();
						unit.ApplyDamage(this.damage, this.damageType, this.thisUnit);
						i++;
					}
				}
				else
				{
					t.ApplyDamage(this.damage, this.damageType, this.thisUnit);
				}
				// if this component's target is null by now, stun, knockback and drawing aggro are
				// skipped even though t was damaged.
				if (this.target == null)
				{
					return;
				}
			}
			if (this.stun > 0f)
			{
				t.ApplyStun(this.stun);
			}
			if (this.hitBack.IsApplicable())
			{
				if (!this.hitBack.AOE)
				{
					t.ApplyHitBack(this.hitBack.duration, this.thisUnit, false);
				}
				else
				{
					Collider[] colliders = Physics.OverlapSphere(t.cachedTransform.position, this.hitBack.aoeRadius, this.GetTargetMask());
					int i = 0;
					while (i < colliders.Length)
					{
						Collider collider = colliders[i];
						Unit unit = collider.gameObject.GetComponent<Unit>();
						unit.ApplyHitBack(this.hitBack.duration, this.thisUnit, false);
						i++;
					}
				}
			}
			if (this.hitFly.IsApplicable())
			{
				if (!this.hitFly.AOE)
				{
					t.ApplyHitFly(this.hitFly.duration, this.thisUnit);
				}
				else
				{
					Collider[] colliders = Physics.OverlapSphere(t.cachedTransform.position, this.hitFly.aoeRadius, this.GetTargetMask());
					int i = 0;
					while (i < colliders.Length)
					{
						Collider collider = colliders[i];
						Unit unit = collider.gameObject.GetComponent<Unit>();
						unit.ApplyHitFly(this.hitFly.duration, this.thisUnit);
						i++;
					}
				}
			}
			// when the creep's priority unit is someone else and this hero can target it, the hero
			// takes over if the slot is empty or its beenAttackedPrio is higher, 3 over 2 say.
			// Otherwise an idle, non-aggressive creep with no target is pulled onto this hero.
			UnitCreep unitCreep = t as UnitCreep;
			if (unitCreep.atkAi != null)
			{
				if (t.prioUnit != this.thisUnit)
				{
					if (this.thisUnit.TargetModeAvalible(unitCreep))
					{
						if (t.prioUnit == null)
						{
							t.prioUnit = this.thisUnit;
						}
						else
						{
							if (this.thisUnit.beenAttackedPrio > t.prioUnit.beenAttackedPrio)
							{
								t.prioUnit = this.thisUnit;
								return;
							}
							if (!unitCreep.Aggressive && unitCreep.atkAi && unitCreep.atkAi.target == null)
							{
								t.prioUnit = this.thisUnit;
								unitCreep.atkAi.target = this.thisUnit;
							}
						}
					}
				}
				else if (this.thisUnit.TargetModeAvalible(unitCreep) && !unitCreep.Aggressive && unitCreep.atkAi && unitCreep.atkAi.target == null)
				{
					t.prioUnit = this.thisUnit;
					unitCreep.atkAi.target = this.thisUnit;
				}
			}
		}
	}
	
	/// <summary>
	/// direct melee hit: damage is divided by the number of shoot points, and stun, knockback and
	/// aggro go to this.target rather than to t.
	/// </summary>
	private void ApplyEffect(Unit t)
	{
		if (t == null || this.thisUnit.ForceMoving)
		{
			return;
		}
		if (this.damage > 0f)
		{
			this.damageType = this.thisUnit.damageType;
			if (this.aoeRadius > 0f)
			{
				Collider[] colliders = Physics.OverlapSphere(t.cachedTransform.position, this.aoeRadius, this.GetTargetMask());
				int i = 0;
				while (i < colliders.Length)
				{
					Collider collider = colliders[i];
					Unit unit = collider.gameObject.GetComponent<Unit>();
					unit.ApplyDamage(this.damage / (float)this.shootPos.Length, this.damageType, this.thisUnit);
					i++;
				}
			}
			else
			{
				t.ApplyDamage(this.damage / (float)this.shootPos.Length, this.damageType, this.thisUnit);
			}
			if (this.target == null)
			{
				return;
			}
		}
		if (this.stun > 0f)
		{
			this.target.ApplyStun(this.stun);
		}
		if (this.hitBack.IsApplicable())
		{
			if (!this.hitBack.AOE)
			{
				this.target.ApplyHitBack(this.hitBack.duration, this.thisUnit, false);
			}
			else
			{
				Collider[] colliders = Physics.OverlapSphere(this.target.cachedTransform.position, this.hitBack.aoeRadius, this.GetTargetMask());
				int i = 0;
				while (i < colliders.Length)
				{
					Collider collider = colliders[i];
					Unit unit = collider.gameObject.GetComponent<Unit>();
					unit.ApplyHitBack(this.hitBack.duration, this.thisUnit, false);
					i++;
				}
			}
		}
		if (this.hitFly.IsApplicable())
		{
			if (!this.hitFly.AOE)
			{
				this.target.ApplyHitFly(this.hitFly.duration, this.thisUnit);
			}
			else
			{
				Collider[] colliders = Physics.OverlapSphere(this.target.cachedTransform.position, this.hitFly.aoeRadius, this.GetTargetMask());
				int i = 0;
				while (i < colliders.Length)
				{
					Collider collider = colliders[i];
					Unit unit = collider.gameObject.GetComponent<Unit>();
					unit.ApplyHitFly(this.hitFly.duration, this.thisUnit);
					i++;
				}
			}
		}
		UnitCreep unitCreep = this.target as UnitCreep;
		if (unitCreep.atkAi != null)
		{
			if (this.target.prioUnit != this.thisUnit)
			{
				if (this.thisUnit.TargetModeAvalible(unitCreep))
				{
					if (this.target.prioUnit == null)
					{
						this.target.prioUnit = this.thisUnit;
					}
					else
					{
						if (this.thisUnit.beenAttackedPrio > this.target.prioUnit.beenAttackedPrio)
						{
							this.target.prioUnit = this.thisUnit;
							return;
						}
						if (!unitCreep.Aggressive && unitCreep.atkAi && unitCreep.atkAi.target == null)
						{
							this.target.prioUnit = this.thisUnit;
							unitCreep.atkAi.target = this.thisUnit;
						}
					}
				}
			}
			else if (this.thisUnit.TargetModeAvalible(unitCreep) && !unitCreep.Aggressive && unitCreep.atkAi && unitCreep.atkAi.target == null)
			{
				this.target.prioUnit = this.thisUnit;
				unitCreep.atkAi.target = this.thisUnit;
			}
		}
	}
	
	/// <summary>
	/// passes through to the skill component.
	/// </summary>
	public bool SkillItemHitBacked()
	{
		return this.hero_Skill.UseHitBacked();
	}
	
	public Unit GetTarget()
	{
		return this.target;
	}
	
	/// <summary>
	/// draws a red line to the current target in the editor.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (this.target != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(this.thisUnit.cachedTransform.position, this.target.cachedTransform.position);
		}
	}
	
	/// <summary>
	/// sorts by GetDistanceMovedCreep from largest to smallest: 12 against 8 returns -1, so a goes
	/// first. Equal distances also return -1.
	/// </summary>
	public int Compare(Collider aOBJ, Collider bOBJ)
	{
		Unit unitA = aOBJ.GetComponent<Unit>();
		Unit unitB = bOBJ.GetComponent<Unit>();
		int result = 0;
		if (unitA.GetDistanceMovedCreep() < unitB.GetDistanceMovedCreep())
		{
			result = 1;
		}
		else
		{
			result = -1;
		}
		return result;
	}
	
	/// <summary>
	/// only for user-controlled heroes. A tap is a release within 0.15 times timeScale of the
	/// press; Time.time runs timeScale times real time, so this is about 0.15 real seconds. Hitting
	/// this hero selects it, with focus played only when newly selected, and hitting nothing clears
	/// the selection.
	/// </summary>
	private void CheckTapOnHero()
	{
		if (!this.thisUnit.userControl)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0) && this.thisUnit.userControl)
		{
			this.mouseDownTime = Time.time;
		}
		if (Input.GetMouseButtonUp(0) && this.thisUnit.userControl)
		{
			if (Time.time - this.mouseDownTime > 0.15f * Time.timeScale)
			{
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, 100f, 1 << LayerManager.LayerHeroUserControl()))
			{
				if (raycastHit.transform == this.thisUnit.cachedTransform)
				{
					if (UnitHero.selectedHero != this.thisUnit)
					{
						this.thisUnit.PlayFocus();
					}
					UnitHero.selectedHero = this.thisUnit;
				}
			}
			else
			{
				UnitHero.selectedHero = null;
			}
			// unselected taps try to select; selected taps off the UI give an order, and taps on
			// the UI cancel selection.
			if (!this.thisUnit.selected)
			{
				this.DealWithSelecting(Input.mousePosition);
			}
			else if (UICamera.hoveredObject == null)
			{
				this.DealWithSelected(Input.mousePosition);
			}
			else
			{
				this.thisUnit.selected = false;
			}
		}
		// runs every frame, tap or not, so straying from lastHoldPos is caught at once.
		this.HoldPosition();
	}
	
	/// <summary>
	/// UI button path to select this hero; it is blocked while a screen skill is being cast.
	/// </summary>
	public void SelectHeroByClickBt()
	{
		if (ScreenSkillManager.instance.isCasting)
		{
			return;
		}
		if (UnitHero.selectedHero != this.thisUnit)
		{
			this.thisUnit.PlayFocus();
			UnitHero.selectedHero = this.thisUnit;
			if (!this.thisUnit.selected)
			{
				this.DealWithSelecting(Vector3.zero);
			}
		}
	}
	
	/// <summary>
	/// marks the hero selected when it is the chosen hero; the first time, it shows the marker at
	/// its feet at height 0 and makes that the hold point.
	/// </summary>
	private void DealWithSelecting(Vector3 mPos)
	{
		if (UnitHero.selectedHero == this.thisUnit)
		{
			this.thisUnit.selected = true;
			Vector3 position = base.transform.position;
			position.y = 0f;
			if (this.forceMoveTarget == null)
			{
				this.SpawnTargetObj();
				this.forceMoveTarget = this.moveTargetObj.GetComponent<Unit>();
				this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
				this.forceMoveTarget.transform.position = position;
				this.lastHoldPos = position;
			}
		}
	}
	
	/// <summary>
	/// sphere cast of radius 0.3 against creeps. For a creep beyond melee reach the marker goes
	/// that reach short of it on the hero's side, so a creep 10 away with reach 2 means walking 8.
	/// A creep already in reach becomes the target directly.
	/// </summary>
	private void DealWithSelected(Vector3 mPos)
	{
		RaycastHit raycastHit;
		Ray ray = Camera.main.ScreenPointToRay(mPos);
		if (Physics.SphereCast(ray, 0.3f, out raycastHit, 1000f, 1 << LayerManager.LayerCreep()))
		{
			if (this.forceMoveTarget)
			{
				Vector3 awayFromCreep = this.thisUnit.cachedTransform.position - raycastHit.transform.position;
				awayFromCreep = awayFromCreep.normalized;
				float distance = Vector3.Distance(raycastHit.transform.position, this.thisUnit.cachedTransform.position);
				Vector3 standPos;
				if (distance > this.meleeAttackRange)
				{
					standPos = raycastHit.transform.position + awayFromCreep * this.meleeAttackRange;
				}
				else
				{
					this.target = raycastHit.transform.GetComponent<UnitCreep>();
					return;
				}
				this.forceMoveTarget.transform.position = standPos;
				GameMainUI2.Instance.ShowArrow(mPos);
				this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
				this.target = this.forceMoveTarget;
				this.thisUnit.StopAttack();
				this.thisUnit.ForceMoving = true;
				this.lastHoldPos = standPos;
			}
		}
		else
		{
			// otherwise takes the first terrain hit in the radius-1 sphere cast array as the
			// destination; without terrain a cross and a message are shown.
			bool hitTerrain = false;
			RaycastHit[] hits = Physics.SphereCastAll(ray, 1f, 1000f);
			if (hits != null)
			{
				for (int i = 0; i < hits.Length; i++)
				{
					RaycastHit hit = hits[i];
					if (hit.transform.gameObject.layer == LayerManager.LayerTerrain())
					{
						hitTerrain = true;
						if (this.forceMoveTarget)
						{
							this.forceMoveTarget.transform.position = hit.point;
							GameMainUI2.Instance.ShowArrow(hit.point);
							this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
							this.target = this.forceMoveTarget;
							this.thisUnit.StopAttack();
							this.thisUnit.ForceMoving = true;
							this.lastHoldPos = hit.point;
						}
						break;
					}
				}
			}
			if (!hitTerrain)
			{
				GameMainUI2.Instance.ShowCross(this.thisUnit.cachedTransform.position);
				UI.DisplayMessage(ScreenSkillManager.instance.messageItems[7]);
				this.thisUnit.selected = false;
			}
		}
		// selection is cleared after every order, so each new order needs another selecting tap.
		this.thisUnit.selected = false;
		UnitHero.selectedHero = null;
	}
	
	/// <summary>
	/// orders the hero to stand where it is, making its current spot the hold point.
	/// </summary>
	private void DealWithSelectedByClickBt()
	{
		if (this.forceMoveTarget)
		{
			this.forceMoveTarget.transform.position = this.thisUnit.cachedTransform.position;
			this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
			this.target = this.forceMoveTarget;
			this.thisUnit.StopAttack();
			this.thisUnit.ForceMoving = true;
			this.lastHoldPos = this.thisUnit.cachedTransform.position;
		}
		this.thisUnit.selected = false;
		UnitHero.selectedHero = null;
	}
	
	/// <summary>
	/// once the unit is holdRange or more from lastHoldPos and not already under orders, it is sent
	/// back there; a dash is applied only when the marker is first created.
	/// </summary>
	private void HoldPosition()
	{
		if (Vector3.Distance(this.thisUnit.cachedTransform.position, this.lastHoldPos) >= this.holdRange && !this.thisUnit.ForceMoving)
		{
			if (this.forceMoveTarget == null)
			{
				this.SpawnTargetObj();
				this.forceMoveTarget = this.moveTargetObj.GetComponent<Unit>();
				this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
				this.forceMoveTarget.transform.position = this.lastHoldPos;
				this.thisUnit.ApplyDash(this.forceMoveTarget);
			}
			this.target = this.forceMoveTarget;
			this.thisUnit.StopAttack();
			this.thisUnit.ForceMoving = true;
		}
	}
	
	/// <summary>
	/// sets a new hold point and orders the hero there; as in HoldPosition, a dash happens only
	/// when the marker is first created.
	/// </summary>
	public void MoveHeroTo(Vector3 holdPos)
	{
		this.lastHoldPos = holdPos;
		if (this.forceMoveTarget == null)
		{
			this.SpawnTargetObj();
			this.forceMoveTarget = this.moveTargetObj.GetComponent<Unit>();
			this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
			this.forceMoveTarget.transform.position = this.lastHoldPos;
			this.thisUnit.ApplyDash(this.forceMoveTarget);
		}
		this.forceMoveTarget.transform.position = this.lastHoldPos;
		this.target = this.forceMoveTarget;
		this.thisUnit.StopAttack();
		this.thisUnit.ForceMoving = true;
	}
	
	/// <summary>
	/// sends the unit to holdPos without changing lastHoldPos.
	/// </summary>
	public void MoveSoldierToRally(Vector3 holdPos)
	{
		if (this.forceMoveTarget == null)
		{
			this.SpawnTargetObj();
			this.forceMoveTarget = this.moveTargetObj.GetComponent<Unit>();
			this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
		}
		if (this.forceMoveTarget)
		{
			this.forceMoveTarget.transform.position = holdPos;
			this.target = this.forceMoveTarget;
			this.thisUnit.StopAttack();
			this.thisUnit.ForceMoving = true;
		}
	}
	
	/// <summary>
	/// the marker goes to the stored ReinForcePos.
	/// </summary>
	public void MoveSoldierToReinForcePoint(Vector3 holdPos)
	{
		if (this.forceMoveTarget == null)
		{
			this.SpawnTargetObj();
			this.forceMoveTarget = this.moveTargetObj.GetComponent<Unit>();
			this.forceMoveTarget.gameObject.layer = LayerManager.LayerHeroMoveTarget();
		}
		if (this.forceMoveTarget)
		{
			this.forceMoveTarget.transform.position = this.ReinForcePos;
			this.target = this.forceMoveTarget;
			this.thisUnit.StopAttack();
			this.thisUnit.ForceMoving = true;
		}
	}
	
	/// <summary>
	/// the marker is hidden by deactivating it; it is kept for reuse.
	/// </summary>
	public void UnSpawnTargetObj()
	{
		if (this.moveTargetObj != null)
		{
			this.moveTargetObj.SetActive(false);
		}
	}
	
	public void SpawnTargetObj()
	{
		if (this.moveTargetObj != null)
		{
			this.moveTargetObj.SetActive(true);
		}
	}
}
