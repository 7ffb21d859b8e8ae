using UnityEngine;
using System.Collections;

// UnitSpecialAttack is a subsystem for UnitHeroAttack and UnitCreepAttack.
// It holds a list of special attack items. By rolling the dice, one of the special attacks from the
// list is chosen and handled by the UnitSpecialAttack, and then passed back to the Hero's or
// Creep's Attack system.

public class UnitSpecialAttack : MonoBehaviour {
	
	public UnitHeroAttack hatk;
	public UnitCreepAttack catk;
	
	public SpecialAttackItem[] ATKs;
	
	public SpecialAttackItem _ATK; // The choosen special attack, should always be NULL if we are not using the special atk.
	
	public void GetRandomAtkItem() {
		
		if (ATKs.Length > 0) {
			
			_ATK = ATKs[Random.Range(0, ATKs.Length)];
			
		}
		
	}
	
	// Pass the host to all atk items at the Awake().
	void Awake() {
		foreach (SpecialAttackItem atk in ATKs) {
			
			atk._hostSpecialAttack = this;
			
			if (atk.atkClip != null) {
			
				// add all atkClips to the unit's animations.
				
				if (hatk) {
				hatk.thisUnit.AddAnimClip(atk.atkClip, atk.atkClip.name, 1);

				}
				if (catk) {
				catk.thisUnit.AddAnimClip(atk.atkClip, atk.atkClip.name, 1);

				}
				
				// Pools.
				// Build Catch Effects
				if (atk.catchFX.atkEffectPrefab!=null) {
					
					ObjectPoolManager.New(atk.catchFX.atkEffectPrefab, 1);
				
				}
				// Build PreHit Effects
				if (atk.atkEffects.Length > 0) {
					for (int i = 0; i < atk.atkEffects.Length; i++) {
						
						ObjectPoolManager.New(atk.atkEffects[i], 1);
						
					}
				}
				// Build Movie Titles
				if (atk.movieTitlePrefab!=null) {
					
					ObjectPoolManager.New(atk.movieTitlePrefab, 1);
					
				}
				
				
				
			} // end of single null check. there might be no atk special.
			
			
			
		} // end of foreach.
	}
	
}

// SpecialAttackItem is a couroutine-based subsystem, containing its own
// logic for animationclip, audiosfx and hiteffects, etc.
// CatchFX and RotateFX are 2 subsystems for the SpecialAttackItem.

[System.Serializable]
public class SpecialAttackItem {
	
	public UnitSpecialAttack _hostSpecialAttack;
	
	public float _atkTime;
	
	// special atk props
	public string atkName = string.Empty;
	public float chance = 0.0f;
	// damge will be unique for EACH ATK and NOT apply for normal attack callbacks.
	public float damage = 0.0f;
	public int damageType = 0;
	public Dot dotEffect = new Dot();
	// Movie Mode.
	public bool autoMovieCamera = false;
	public float movieCameraStartTime = 0.0f;
	public int movieCameraPathID = 0; // used by movie-camera pathID, only applicable at BOSS SA.
	public float movieCameraChance = 0.3f;
	public GameObject movieTitlePrefab;
	// Hit Types.
	// some double flags here. building as off-ground flags.
	public HitBack hitBack = new HitBack();
	public HitFly hitFly = new HitFly();
	// HitTypes.
	public bool aoeEffect = false;
	public float aoeRadius = 0;
	public float animSpeed = 1.0f;
	public bool generateBloodFx = true;

	public AnimationClip atkClip;
	public GameObject[] atkEffects;
	public Transform[] atkEffectPos;
	public AudioClip[] atkSfx;
	public float[] atkSfxTime;
#region CatchFX.	
	// CatchFX props.
	public SpecialAttackCatch catchFX = new SpecialAttackCatch();
#endregion CatchFX.
	
#region RotateFX.	
	public SpecialRotateHit rotateFX = new SpecialRotateHit();
#endregion RotateFX.
	
	public float[] attackTimeOffsets;
	
	public bool isApplicable() {
		
		// roll the dice!
		if (chance > 0 && Random.Range(0.0f, 1.0f) < chance) {
			
			if (catchFX.useCatch && !CheckCatchTargetAvailable()) {
				return false;
			}
			
			return true;
		}
		else {
			
			return false;
			
		}
	}
	
	public bool CheckCatchTargetAvailable() {
		
		if (_hostSpecialAttack.catk != null) {
				if ((_hostSpecialAttack.catk.target.catched == true
				 	 || _hostSpecialAttack.catk.target.gameObject.activeInHierarchy == false)
				 	 || _hostSpecialAttack.catk.target.immuneToCatched) {
				return false;
			}
		}
			
		if (_hostSpecialAttack.hatk != null) {
				if ((_hostSpecialAttack.hatk.target.catched == true
				 	|| _hostSpecialAttack.hatk.target.gameObject.activeInHierarchy == false) 
				 	|| _hostSpecialAttack.hatk.target.immuneToCatched) {
			return false;
			}
		}
		return true;
	}
	
	public bool CheckTargetActive() {
		if (_hostSpecialAttack.catk != null) {
			return _hostSpecialAttack.catk.target.gameObject.activeInHierarchy;
		}
		if (_hostSpecialAttack.hatk != null) {
			return _hostSpecialAttack.hatk.target.gameObject.activeInHierarchy;
		}
		return true;
	}
	
	public Unit GetHostUnit() {
		if (_hostSpecialAttack.catk != null) {
			return _hostSpecialAttack.catk.thisUnit;
		}
		if (_hostSpecialAttack.hatk != null) {
			return _hostSpecialAttack.hatk.thisUnit;
		}
		return null;
	}
	
	public void ResetHostTarget() {
		if (_hostSpecialAttack.catk != null) {
			_hostSpecialAttack.catk.target = null;
			_hostSpecialAttack.catk.thisUnit.StopSpecialAtkAnim(atkClip);
		}
		if (_hostSpecialAttack.hatk != null) {
			_hostSpecialAttack.hatk.target = null;
		}
	} // For Catch() cases.
	
	public void ResetHostSPATKState() {
		if (_hostSpecialAttack.catk) {
			_hostSpecialAttack.catk.bee = false;
		}
	}
	
	IEnumerator AutoResetHostSPAtkState(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		ResetHostSPATKState();
	}
	
	IEnumerator AutoPlayAudioAtSetTime() {
		
		if (atkSfxTime.Length > 0) {
		for (int i = 0; i < atkSfxTime.Length; i++) {
			yield return new WaitForSeconds(atkSfxTime[i]/animSpeed);
			if (i < atkSfx.Length) {
				AudioManager.PlaySound(atkSfx[i], GetHostUnit().cachedTransform.position);
			}
		}
		}
	}
	
	IEnumerator AutoStartMovieCamera(float waitTime, int camPathID = 0) {
		// using this bob effect to remind that a special atk is being prepared.
		GetHostUnit().ShowBob(0);
		yield return new WaitForSeconds(waitTime);
	}
	
	public System.Collections.IEnumerator DealWithSpecialAttack() {
		
		// note: this callback is used for both Hero and Creep.
		// attacktime is based only on the animation clip, no matter what props its using.
		_atkTime = atkClip.length/animSpeed;
		
		_hostSpecialAttack.StartCoroutine(AutoResetHostSPAtkState(_atkTime));
		
		catchFX._hostSpecialAttackItem = this;
		rotateFX._hostSpecialAttackItem = this;
		
		Unit target = null;
		LayerMask mask = 1 << 0;

		if (_hostSpecialAttack.catk) {

			if (_hostSpecialAttack.catk.thisUnit.PlaySpecialAtkAnim(atkClip, animSpeed)==true) {

				target = _hostSpecialAttack.catk.target;
				mask = _hostSpecialAttack.catk.GetTargetMask();
			
			} else {

				yield break;
			}
		}
		if (_hostSpecialAttack.hatk) {
			target = _hostSpecialAttack.hatk.target;
			mask = _hostSpecialAttack.hatk.GetTargetMask();
		}
		
		// play the sfx at specific spawn time.
		_hostSpecialAttack.StartCoroutine(AutoPlayAudioAtSetTime());
		
		if (autoMovieCamera) {
			
		}
		
		// Build With CatchFX.
		bool centerAtCaster = false;
		if (catchFX.useCatch) {
			
			_hostSpecialAttack.StartCoroutine(catchFX.DealWithCatch(target, mask, _atkTime));
			
			centerAtCaster = catchFX.selfAsCenter;

		}
		
		if (rotateFX.useRotate) {
			
			_hostSpecialAttack.StartCoroutine(rotateFX.DealWithRotate(_atkTime));
			
			centerAtCaster = rotateFX.selfAsCenter;

		}
		
		
		
		if (attackTimeOffsets.Length > 0) {
			for (int i = 0; i < attackTimeOffsets.Length; i++) {

				yield return new WaitForSeconds(attackTimeOffsets[i]/animSpeed);
				
				// add a special step for catch atk.
				if (catchFX.useCatch) {
					if (target.catchCaster != GetHostUnit()) {
						
						// the Hero or Creep will lost its target.
						yield break;
						
					}
				}
				
				if (i < atkEffects.Length) {
					Vector3 pos = new Vector3(atkEffectPos[i].position.x, -0.18f, atkEffectPos[i].position.z);
					ObjectPoolManager.Spawn(atkEffects[i], pos, Quaternion.identity);
				}

				ApplyHitEffect(target, mask, centerAtCaster);

			}
		}
		
		yield return null;
	}
	
	void ApplyHitEffect(Unit target, LayerMask mask, bool centerAtCaster = false) {
	
		if (target!=null) {
	
			Unit centerTarget = null;
			if (centerAtCaster) {
				// as casters may be missing, so always get the host from SpecialAttackItems.
				centerTarget = GetHostUnit();
			} else {
				centerTarget = target;
			}
			
			Unit hostTarget = GetHostUnit();
			
			if (damage > 0) {
			
				if (aoeRadius > 0) {
					
					Collider[] objs = Physics.OverlapSphere(centerTarget.cachedTransform.position, aoeRadius, mask);
					
					foreach (Collider obj in objs) {
						
						Unit _target = obj.gameObject.GetComponent<Unit>();

						if (_target.gameObject.activeInHierarchy) {
							
							_target.ApplyDamage(damage, damageType);
							
							if (_target.prioUnit != hostTarget) {
								
								if (_target.prioUnit == null) {
									// target didn't has any attacker.
									_target.prioUnit = hostTarget;
								} else {
									
									// if attacker is newly attacking and has higher priority,
									// reassign its attacker to the victim for action.
									if (hostTarget.beenAttackedPrio > _target.prioUnit.beenAttackedPrio) {
										_target.prioUnit = hostTarget;	
									}
									
								}
								
							}
						} // end of if target available.
					} // end of foreach.
				} else {
				
					if (target.gameObject.activeInHierarchy) {
						
						target.ApplyDamage(damage, damageType);
						
						if (target.prioUnit != hostTarget) {
								
								if (target.prioUnit == null) {
									// target didn't has any attacker.
									target.prioUnit = hostTarget;
								} else {
									
									// if attacker is newly attacking and has higher priority,
									// reassign its attacker to the victim for action.
									if (hostTarget.beenAttackedPrio > target.prioUnit.beenAttackedPrio) {
										target.prioUnit = hostTarget;	
									}

								}
								
						}
						
					} // end of if target available.
				} // end of else for aoe.
				
			} // end of if damage!=0
		
		
		
			// hitback-effect applier.
			if (hitBack.IsApplicable()) {
				
				if (hitBack.AOE == false) {
					if (target.gameObject.activeInHierarchy) {
						target.ApplyHitBack(hitBack.duration, hostTarget);
					}
				} else {
					Collider[] objs = Physics.OverlapSphere(centerTarget.cachedTransform.position, hitBack.aoeRadius, mask);
					
					foreach (Collider obj in objs) {
						
						Unit _target = obj.gameObject.GetComponent<Unit>();
						
						if (_target.gameObject.activeInHierarchy) {
							_target.ApplyHitBack(hitBack.duration, hostTarget);
						}
					}
				}
			}
			// dot-effect applier, dps to the unit's hitpoints, in total, just raw damage.
			if (dotEffect.GetTotalDamage() > 0) {
				
				if (aoeRadius > 0) {
					
					Collider[] objs = Physics.OverlapSphere(centerTarget.cachedTransform.position, aoeRadius, mask);
					
					foreach (Collider obj in objs) {
						
						Unit _target = obj.gameObject.GetComponent<Unit>();
						
						if (_target.gameObject.activeInHierarchy) {
							_target.ApplyDot(dotEffect, damageType);
							
						}
						
					}
				} else {
					
					if (target.gameObject.activeInHierarchy) {
						target.ApplyDot(dotEffect, damageType);
					}
				}
				
				
			} // end of if DotEffect.
			
			// hitfly-effect applier.
			if (hitFly.IsApplicable()) {
				
				if (hitFly.AOE == false) {
					if (target.gameObject.activeInHierarchy) {
						target.ApplyHitFly(hitFly.duration, hostTarget); 
					}
				} else {
					Collider[] objs = Physics.OverlapSphere(centerTarget.cachedTransform.position, hitFly.aoeRadius, mask);
					
					foreach (Collider obj in objs) {
						
						Unit _target = obj.gameObject.GetComponent<Unit>();
						
						if (_target.gameObject.activeInHierarchy) {
							_target.ApplyHitFly(hitFly.duration, hostTarget);
						}
					}
				} 
				
			} // end of if hitffly.
		
		} // end of != null for target.
		
		
	}
	
}

// The CatchFX keeps a group of hands, which limits how many targets can be caught at once.

[System.Serializable]
public class SpecialAttackCatch {
	
	public SpecialAttackItem _hostSpecialAttackItem;
	
	public bool useCatch;
	public bool selfAsCenter;
	public float catchTime;
	public float dropTime;

	public float catchRadius = 0.3f; // swallow radius, same as creep vs tower attackRange.
	
	public GameObject atkEffectPrefab;
	public Transform[] hands;
	
	// Always check the catch caster after the catch time.
	public IEnumerator DealWithCatch(Unit target, LayerMask mask, float atkTime) {
		
		AudioManager.PlaySound(_hostSpecialAttackItem.atkSfx[0], _hostSpecialAttackItem.GetHostUnit().cachedTransform.position);
		
		
		// the caster wind up to catch the enemies.
		yield return new WaitForSeconds(catchTime);
		
		if (target.catchCaster != null && target.catchCaster != _hostSpecialAttackItem.GetHostUnit()) {
		
			// caster mis the target.
			_hostSpecialAttackItem.ResetHostSPATKState();
			_hostSpecialAttackItem.ResetHostTarget();
			yield break;
		} else {
		
			// catch and push the targets.
			Unit _target;
			if (hands.Length == 1) {
				
				// cache.
				Vector3 _pos = Vector3.zero; Quaternion _rot = Quaternion.identity;

				target.ApplyCatch(atkTime, _hostSpecialAttackItem.GetHostUnit());
				
				_pos = target.transform.position;
				_rot = target.transform.rotation;
				
				target.transform.position = hands[0].position;
				target.transform.rotation = hands[0].rotation;
				target.transform.parent = hands[0];

				// start catch, waiting...
				yield return new WaitForSeconds(dropTime - catchTime);
				
				AudioManager.PlaySound(_hostSpecialAttackItem.atkSfx[1], _hostSpecialAttackItem.GetHostUnit().cachedTransform.position);
					
				target.transform.parent = null;
				target.transform.position = new Vector3(target.transform.position.x, _pos.y, target.transform.position.z);
				target.transform.rotation = _rot;
				
				
				
				if (atkEffectPrefab!=null) {
					ObjectPoolManager.Spawn(atkEffectPrefab, target.transform.position, Quaternion.identity);
				}

				Camera.main.GetComponent<ShakeCamera>().ShakeIt();
					

			} else {
				
				Collider[] objs = Physics.OverlapSphere(target.cachedTransform.position, catchRadius, mask);
		
				int targetCount = Mathf.Min(objs.Length, hands.Length);
				
				Vector3[] orgPos = new Vector3[targetCount];
				Quaternion[] orgRot = new Quaternion[targetCount];
		
				for (int i = 0; i < targetCount; i++) {

					_target = objs[i].GetComponent<Unit>();

					if (_target.catchCaster != null && _target.catchCaster != _hostSpecialAttackItem.GetHostUnit()) {
						
						// caster mis the target; those it holds already are let go.
						for (int j = 0; j < i; j++) {
							objs[j].transform.parent = null;
							objs[j].transform.position = new Vector3(objs[j].transform.position.x, orgPos[j].y, objs[j].transform.position.z);
							objs[j].transform.rotation = orgRot[j];
						}
						_hostSpecialAttackItem.ResetHostSPATKState();
						_hostSpecialAttackItem.ResetHostTarget();
						yield break;
					}

					// -----
					orgPos[i] = _target.transform.position;
					orgRot[i] = _target.transform.rotation;
					
					_target.transform.position = hands[i].position;
					_target.transform.rotation = hands[i].rotation;
					_target.transform.parent = hands[i];
					
					_target.ApplyCatch(atkTime, _hostSpecialAttackItem.GetHostUnit());
					// -----
					
				}
				
				// start catch, waiting...
				yield return new WaitForSeconds(dropTime - catchTime);

				for (int i = 0; i < targetCount; i++) {

					// -----
					objs[i].transform.parent = null;
					objs[i].transform.position = new Vector3(objs[i].transform.position.x, orgPos[i].y, objs[i].transform.position.z);
					objs[i].transform.rotation = orgRot[i];
					
					if (atkEffectPrefab!=null) {
						ObjectPoolManager.Spawn(atkEffectPrefab, objs[i].transform.position, Quaternion.identity);
					}
					// -----

				}


				
			} // end of if.
		
		} // end of special checks.
		
		
	}
	
}

// The RotateFX plays its sound and lasts for the attack time.

[System.Serializable]
public class SpecialRotateHit {
	
	public bool useRotate = false;
	
	public SpecialAttackItem _hostSpecialAttackItem;
	
	public bool selfAsCenter = true; // hit themselves.

	public IEnumerator DealWithRotate(float atkTime) {
		AudioManager.PlaySound(_hostSpecialAttackItem.atkSfx[0], _hostSpecialAttackItem.GetHostUnit().cachedTransform.position);
			
		yield return new WaitForSeconds(atkTime);
	}
	
}
