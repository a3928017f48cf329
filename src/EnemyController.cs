/*
 * Runs one spawned enemy as a chain of state coroutines. Deploy re-enables colliders, sometimes
 * plays a roar and starts InitializeState. InitializeState rolls HP, speeds and a goal x, then
 * hands on to Appear and then March, or to Rush in some subclasses. At the goal the unit
 * alternates PrimaryAttack and Idle until it dies. Each state writes `state` and starts the next
 * coroutine before ending, so only one state chain runs at a time. OnHit breaks into that chain
 * with StopAllCoroutines to switch to Hit or a death state, and every death state finishes by
 * calling WorkOut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : UnitController
{
	/// <summary>
	/// Values are written to `state` as each state coroutine begins, and OnHit reads them for the
	/// Mole case. The base DigUp, DigDown and LookAround coroutines only set the state and yield.
	/// </summary>
	public enum States
    {
        Initialize,
        Appear,
        Idle,
        March,
        Rush,
        PrimaryAttack,
        PrimaryAttackReload,
        Hit,
        NormalDie,
		HeadShotDie,
        BurstDie,
        NukeDie,
        DigUp,
        DigDown,
        LookAround,
    }

    /// <summary>
    /// Extra seconds waited after the death clip and before WorkOut, used by NormalDieState (for
    /// every type except Wizard) and by HeadShotDieState.
    /// </summary>
    const float WaitAfterDieTime = 0.8f;

    /// <summary>
    /// Seconds into PrimaryAttack before OnAttackTime fires. The rest of the unit's attack time,
    /// Global.unitAttackTimes minus this value, is waited afterwards.
    /// </summary>
    public float attackActionTime;
    public Transform frontSpot;

    public States state;

	/// <summary>
	/// X position where advancing stops, rolled in InitializeState. Movement checks compare
	/// position.x &gt;= goalPositionX, so enemies advance toward +x.
	/// </summary>
	protected float goalPositionX;


    public EnemyController()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // Falls back to the unit's own transform when no front spot is assigned.
        if (frontSpot == null)
        {
            frontSpot = thisTransform;
        }
    }

    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        // Colliders are switched off on death in OnHit, so each deployment must switch them back
        // on before the unit can be hit.
        EnableColliders(true);

        // The integer Range excludes its maximum, so this gives 0 to 4 and a 1-in-5 chance of a
        // roar. Only Warrior, Bomberman and Tron have roar sounds.
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            switch (unitType)
            {
                case Global.UnitTypes.Warrior:
                case Global.UnitTypes.Bomberman:
                    Global.soundManager.PlayFxSound(Global.soundManager.warriorRoarSound);
                    break;

                case Global.UnitTypes.Tron:
                    Global.soundManager.PlayFxSound(Global.soundManager.tronRoarSound);
                    break;
            }
        }

        StartCoroutine(InitializeState());
    }

    /// <summary>
    /// Returns true only for the hit that brings HP to zero or below. Later hits on a dead unit
    /// return false at once, so each kill is counted exactly once.
    /// </summary>
    public override bool OnHit(float damage, Global.DamageTypes damageType, Vector3 damageOriginPosition, bool isCritical)
    {
        bool isKilled = false;

        if (isDead)
            return false;

        if (isCritical)
        {
            // A critical hit multiplies damage by five, so 12 damage becomes 60. The shown and
            // subtracted damage is the multiplied value.
            damage *= 5f;

			// Counts every critical hit, lethal or not. Each higher tier is checked only once the
			// lower threshold is met, so these nested checks rely on the thresholds rising from
			// 100 to 1000 to 5000.
			Global.totalHeadShotCount++;
			if (Global.totalHeadShotCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalHeadShot100])
			{
				Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalHeadShot100);
				if (Global.totalHeadShotCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalHeadShot1000])
				{
					Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalHeadShot1000);
					if (Global.totalHeadShotCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalHeadShot5000])
						Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalHeadShot5000);
				}
			}

        }

        remainHp -= damage;

        Global.sceneController.OnShowDamage(damage);

        if (remainHp <= 0f)
        {
            // isDead is set before any state switch, so hits that arrive during the death states
            // return false at the top.
            isDead = true;
            isKilled = true;

            Global.sceneController.OnEnemyKilled(unitType, level);
            Global.totalKillsCount++;
            // As with headshots, each larger kill milestone is only checked after the smaller one
            // has been reached.
            if (Global.totalKillsCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalKills5000])
            {
                Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills5000);
                if (Global.totalKillsCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalKills10000])
                {
                    Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills10000);
                    if (Global.totalKillsCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalKills50000])
                    {
                        Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills50000);
                        if (Global.totalKillsCount >= Global.achievementToDoAmountList[(int)Global.AchievementTypes.TotalKills100000])
                            Global.sceneController.CheckAchievement(Global.AchievementTypes.TotalKills100000);
                    }
                }
            }

            // Later shots can no longer register on the corpse.
            EnableColliders(false);

			// if nuke attack
			if( damageType == Global.DamageTypes.Nuke )
			{
				// Nuke kills return here. They skip the hit flash and the per-type branch below,
				// and they replace whatever state was running with NukeDieState.
				StopAllCoroutines();
				StartCoroutine(NukeDieState());
				return isKilled;
			}
        }

        // A critical killing blow always uses the headshot death, whatever the unit or damage
        // type, except for nukes, which were handled above. A critical hit that does not kill
        // falls through to the per-type branch.
        if (isCritical && isDead)
        {
            StopAllCoroutines();
			StartCoroutine(HitMaterialChange());
			StartCoroutine(HeadShotDieState());
        }
        else
        {
            // Each type decides whether a hit interrupts its current state. StopAllCoroutines must
            // come before starting Hit or a death state, or the old chain would keep running and
            // later start its own next state. Where a hit does not interrupt, only the flash runs
            // and the current state carries on.
            switch (unitType)
            {
                case Global.UnitTypes.Ghoul:
                    // Ghouls are never staggered by non-lethal hits. A kill by Burst damage blows
                    // them apart, and any other kill uses the normal death.
                    if (isDead)
                    {
                        if (damageType == Global.DamageTypes.Burst)
                        {
                            StopAllCoroutines();
							StartCoroutine(HitMaterialChange());
                            StartCoroutine(BurstDieState());
                        }
                        else
                        {
                            StopAllCoroutines();
							StartCoroutine(HitMaterialChange());
                            StartCoroutine(NormalDieState());
                        }
                    }
                    else
                        StartCoroutine(HitMaterialChange());
                    break;

                case Global.UnitTypes.Mole:
                    if (isDead)
                    {
                        StopAllCoroutines();
						StartCoroutine(HitMaterialChange());
                        StartCoroutine(NormalDieState());
                    }
                    else
                    {
                        // Moles shrug off non-lethal hits during DigUp, DigDown, LookAround and
                        // March, and are staggered only in the other states, such as PrimaryAttack
                        // or Idle.
                        if (state == States.DigUp || state == States.DigDown || state == States.LookAround || state == States.March)
							StartCoroutine(HitMaterialChange());
                        else
                        {
                            StopAllCoroutines();
							StartCoroutine(HitMaterialChange());
                            StartCoroutine(HitState());
                        }
                    }
                    break;

                case Global.UnitTypes.Wizard:
                case Global.UnitTypes.Tron:
                case Global.UnitTypes.Scorpion:
                    if (isDead)
                    {
                        StopAllCoroutines();
						StartCoroutine(HitMaterialChange());
                        StartCoroutine(NormalDieState());
                    }
                    else
                    {
                        // These sturdier types are staggered only by Burst damage. Other
                        // non-lethal damage just flashes the material.
                        if (damageType == Global.DamageTypes.Burst)
                        {
                            StopAllCoroutines();
							StartCoroutine(HitMaterialChange());
                            StartCoroutine(HitState());
                        }
						else
							StartCoroutine(HitMaterialChange());
                    }
                    break;

                case Global.UnitTypes.Spider:
                case Global.UnitTypes.Bomberman:
                    if (isDead)
                    {
                        // Spider and Bomberman always explode on death and vibrate the device,
                        // whatever the damage type.
                        Global.Vibrate();
                        StopAllCoroutines();
						StartCoroutine(HitMaterialChange());
                        StartCoroutine(BurstDieState());
                    }
                    else
                        StartCoroutine(HitMaterialChange());
                    break;

                case Global.UnitTypes.Bat:
                case Global.UnitTypes.AirCarrier:
                    if (isDead)
                    {
                        StopAllCoroutines();
						StartCoroutine(HitMaterialChange());
                        StartCoroutine(BurstDieState());
                    }
                    else
                        StartCoroutine(HitMaterialChange());
                    break;

                default:
                    // Types not listed above, such as Warrior, are staggered by every non-lethal
                    // hit, and on death choose the burst or normal death by damage type.
                    if (isDead)
                    {
                        if (damageType == Global.DamageTypes.Burst)
                        {
                            StopAllCoroutines();
							StartCoroutine(HitMaterialChange());
                            StartCoroutine(BurstDieState());
                        }
                        else
                        {
                            StopAllCoroutines();
							StartCoroutine(HitMaterialChange());
                            StartCoroutine(NormalDieState());
                        }
                    }
                    else
                    {
                        StopAllCoroutines();
						StartCoroutine(HitMaterialChange());
                        StartCoroutine(HitState());
                    }
                    break;
            }
        }

        return isKilled;
    }

    /// <summary>
    /// Fired partway through PrimaryAttack. It reports the type's attack power through OnDamaged,
    /// and overrides add effects on top of it.
    /// </summary>
    protected virtual void OnAttackTime()
    {
        Global.sceneController.OnDamaged(Global.unitAttackPowers[(int)unitType]);
    }

    protected virtual IEnumerator InitializeState()
    {
        state = States.Initialize;

        // All per-type tables are indexed by (int)unitType, so the UnitTypes order must match the
        // order of every Global table.
        remainHp = Global.unitHps[(int)unitType];

		marchSpeed = Global.unitMarchSpeeds[(int)unitType];
		// The integer Range(0, 15) gives 0 to 14, so speed rises by 0 to 14 percent. A base of 2.0
		// with a roll of 10 becomes 2.0 + 0.2 = 2.2.
		marchSpeed = marchSpeed + (marchSpeed * (UnityEngine.Random.Range(0, 15) * 0.01f));

		rushSpeed = Global.unitRushSpeeds[(int)unitType];
		rushSpeed = rushSpeed + (rushSpeed * (UnityEngine.Random.Range(0, 15) * 0.01f));

        remainBulletCount = Global.unitMaxBulletCounts[(int)unitType];

         // Difficulty scaling is skipped when currentSlotIdx is 1. Easy halves HP, so 100 becomes
         // 50. Hard multiplies HP by 1.35 and both speeds by 1.1, applied after the random roll,
         // so 100 HP becomes 135 and a rolled speed of 2.2 becomes 2.42.
         if (Global.currentSlotIdx != 1)
        {
            if (Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.Easy)
            {
                remainHp *= 0.5f;
            }
            else if (Global.currentStageInfo.stageDifficultyType == Global.DifficultyTypes.Hard)
            {
                remainHp *= 1.35f;
                marchSpeed *= 1.1f;
                rushSpeed *= 1.1f;
            }
        }

        // The goal is the front line minus the type's stand-off distance minus a random extra.
        // With a front line at 10, distance 3 and extra up to 2, the goal lands between 5 and 7.
        goalPositionX = Global.frontLinePositionX - Global.unitTargetDistanceFromFrontLines[(int)unitType] - UnityEngine.Random.Range(0f, Global.unitAdditionalTargetDistanceFromFrontLines[(int)unitType]);
		
        // The renderer is hidden until Appear. The material is reset because StopAllCoroutines can
        // cut a HitMaterialChange off before it restores orgMaterial.
        bodyRenderer.enabled = false;
        bodyRenderer.sharedMaterial = orgMaterial;
        yield return null;

        StartCoroutine(AppearState());
    }

    protected virtual IEnumerator AppearState()
    {
        state = States.Appear;

        bodyRenderer.enabled = true;
        yield return null;

        StartCoroutine(MarchState());
    }

    /// <summary>
    /// Entered after each attack with the unit stopped. Only Wizard and Scorpion switch to an Idle
    /// clip; other types keep their last animation during this frame.
    /// </summary>
    protected virtual IEnumerator IdleState()
    {
        state = States.Idle;
        moveVect = UnityEngine.Vector3.zero;

        if (unitType == Global.UnitTypes.Wizard || unitType == Global.UnitTypes.Scorpion)
            bodyAnimationTarget.CrossFade("Idle");

        yield return null;

        // March and Rush clamp x to goalPositionX, so after an attack this normally holds and the
        // unit attacks again. It marches back only if its x has dropped below the goal.
        if (thisTransform.position.x >= goalPositionX)
		{
			if (useBullet)
            {
                // With an empty magazine the unit waits the type's reload time, refills to the
                // maximum, then attacks. With a maximum of 3 that gives three attacks per reload.
                // Units that do not use bullets attack at once every time.
                if (remainBulletCount <= 0)
                {
                    yield return new WaitForSeconds(Global.unitAttackReloadTimes[(int)unitType]);
                    remainBulletCount = Global.unitMaxBulletCounts[(int)unitType];

                    StartCoroutine(PrimaryAttackState());
                }
                else
                    StartCoroutine(PrimaryAttackState());
			}
            else
                StartCoroutine(PrimaryAttackState());
		}
		else
		{
			StartCoroutine(MarchState());
        }
    }

    protected virtual IEnumerator MarchState()
    {
        state = States.March;
        moveVect = UnityEngine.Vector3.zero;
        moveVect.x = marchSpeed;
        bodyAnimationTarget.CrossFade("March");

        while (true)
        {
            // The unit yields before moving, so the first MoveProcess call happens on the frame
            // after the state starts.
            yield return null;

            MoveProcess();

            if (thisTransform.position.x >= goalPositionX)
            {
                // Snaps x back to the goal so an overshoot in the last frame does not leave the
                // unit past its stopping point.
                thisTransform.position = new UnityEngine.Vector3(goalPositionX, thisTransform.position.y, thisTransform.position.z);
                if (useBullet)
                {
                    if (remainBulletCount <= 0)
                    {
                        yield return new WaitForSeconds(Global.unitAttackReloadTimes[(int)unitType]);
                        remainBulletCount = Global.unitMaxBulletCounts[(int)unitType];

                        StartCoroutine(PrimaryAttackState());
                        break;
                    }
                    else
                        StartCoroutine(PrimaryAttackState());
                    break;
                }
                else
                    StartCoroutine(PrimaryAttackState());
                break;
            }
		}
    }

    /// <summary>
    /// Works like MarchState but at rushSpeed with the Rush clip, after a one-frame wait. Nothing
    /// in this class starts it; subclass Appear overrides do so for level 1 and above.
    /// </summary>
    protected virtual IEnumerator RushState()
    {
        state = States.Rush;

        yield return null;

        moveVect = UnityEngine.Vector3.zero;
        moveVect.x = rushSpeed;
        bodyAnimationTarget.CrossFade("Rush");

        while (true)
        {
            yield return null;

            MoveProcess();

            if (thisTransform.position.x >= goalPositionX)
            {
                thisTransform.position = new UnityEngine.Vector3(goalPositionX, thisTransform.position.y, thisTransform.position.z);
                if (useBullet)
                {
                    if (remainBulletCount <= 0)
                    {
                        yield return new WaitForSeconds(Global.unitAttackReloadTimes[(int)unitType]);
                        remainBulletCount = Global.unitMaxBulletCounts[(int)unitType];

                        StartCoroutine(PrimaryAttackState());
                        break;
                    }
                    else
                        StartCoroutine(PrimaryAttackState());
                    break;
                }
                else
                    StartCoroutine(PrimaryAttackState());
                break;
            }
        }
    }

    protected virtual IEnumerator PrimaryAttackState()
    {
        state = States.PrimaryAttack;

        // The bullet count drops only for units that use bullets. IdleState, MarchState and
        // RushState check it before the next attack.
        if( useBullet )
            remainBulletCount--;

        // Stopping first makes Play restart the attack clip from its beginning, even if it was
        // already playing.
        bodyAnimationTarget.Stop();
        bodyAnimationTarget.Play("PrimaryAttack");
        moveVect = UnityEngine.Vector3.zero;

        // Damage lands after attackActionTime, and the remaining wait completes the cycle. With an
        // attack time of 1.5 and an action time of 0.5, damage fires at 0.5 s and Idle starts at
        // 1.5 s.
        yield return new WaitForSeconds(attackActionTime);

        OnAttackTime();

        yield return new WaitForSeconds(Global.unitAttackTimes[(int)unitType] - attackActionTime);

        StartCoroutine(IdleState());
    }

    protected virtual IEnumerator HitState()
    {
        state = States.Hit;

        bodyAnimationTarget.Stop();
        bodyAnimationTarget.Play("Hit");
        moveVect = UnityEngine.Vector3.zero;

        // The stagger lasts the base hit time times 1 + r, where r is a random value from 0.1 to
        // 1, so 1.1 to 2 times the base. A base of 0.5 gives 0.55 to 1.0 seconds.
        float stateTime = Global.unitHitTimes[(int)unitType] + (Global.unitHitTimes[(int)unitType] * UnityEngine.Random.Range(0.1f, 1f));

        yield return new WaitForSeconds(stateTime);

        // Re-checks HP after the wait before going back to Idle.
        if( remainHp <= 0 )
            StartCoroutine(NormalDieState());
        else
            StartCoroutine(IdleState());
    }

    protected virtual IEnumerator NormalDieState()
    {
        state = States.NormalDie;
        moveVect = UnityEngine.Vector3.zero;

        switch (unitType)
        {
            case Global.UnitTypes.Ghoul:
                // The integer Range(0, 2) picks one of two ghoul death clips.
                Global.soundManager.PlayFxSound(Global.soundManager.ghoulDieSounds[UnityEngine.Random.Range(0, 2)]);
                break;

            case Global.UnitTypes.Warrior:
            case Global.UnitTypes.Bomberman:
                Global.soundManager.PlayFxSound(Global.soundManager.warriorDieSound);
                break;

            case Global.UnitTypes.Bat:
                Global.soundManager.PlayFxSound(Global.soundManager.batDieSound);
                break;

            case Global.UnitTypes.Wizard:
                Global.soundManager.PlayFxSound(Global.soundManager.wizardDieSound);
                Global.sceneController.DeployEffect(Global.EffectTypes.WizardDieFlame, thisTransform.position, thisTransform.rotation);
                Global.sceneController.DeployEffect(Global.EffectTypes.WizardDieParticle, fleshDeployPointTransform.position, fleshDeployPointTransform.rotation);
                break;

            case Global.UnitTypes.Spider:
                Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                break;

            case Global.UnitTypes.AirCarrier:
                Global.soundManager.PlayFxSound(Global.soundManager.airCarrierDieSound);
                break;

            case Global.UnitTypes.Mole:
                Global.soundManager.PlayFxSound(Global.soundManager.moleDieSound);
                break;

            case Global.UnitTypes.Tron:
                Global.soundManager.PlayFxSound(Global.soundManager.tronDieSound);
                break;

            case Global.UnitTypes.Scorpion:
                Global.soundManager.PlayFxSound(Global.soundManager.scorpionDieSound);
                break;
        }

        // A fade time of zero switches to the death clip immediately.
        bodyAnimationTarget.CrossFade("NormalDie", 0f);

        // Wizards leave after only 0.3 s. Every other type waits the length of
        // bodyAnimationTarget.clip plus WaitAfterDieTime.
        if (unitType == Global.UnitTypes.Wizard)
            yield return new WaitForSeconds(0.3f);
        else
        {
            yield return new WaitForSeconds(bodyAnimationTarget.clip.length);
            yield return new WaitForSeconds(WaitAfterDieTime);
        }

        WorkOut();
    }

    protected void EnableColliders(bool enable)
    {
        foreach (UnityEngine.Collider collider in colliders)
            collider.enabled = enable;
    }

    /// <summary>
    /// Every type uses the same squash sound and the HeadShotDie clip, and waits the clip length
    /// plus WaitAfterDieTime before WorkOut.
    /// </summary>
    protected virtual IEnumerator HeadShotDieState()
    {
        state = States.HeadShotDie;
        Global.soundManager.PlayFxSound( Global.soundManager.squashedSound );
        moveVect = UnityEngine.Vector3.zero;
        bodyAnimationTarget.CrossFade("HeadShotDie", 0f);
        yield return new WaitForSeconds(bodyAnimationTarget.clip.length + WaitAfterDieTime);

        WorkOut();
    }

    /// <summary>
    /// Replaces the death animation with effects and flying flesh, and calls WorkOut on the next
    /// frame without playing any death clip.
    /// </summary>
    protected virtual IEnumerator BurstDieState()
    {
        state = States.BurstDie;
        moveVect = UnityEngine.Vector3.zero;
        
        if (unitType == Global.UnitTypes.Ghoul || unitType == Global.UnitTypes.Warrior || unitType == Global.UnitTypes.Mole)
            Global.sceneController.DeployEffect(Global.EffectTypes.BloodGround, thisTransform.position, thisTransform.rotation);

        if (unitType == Global.UnitTypes.Spider)
        {
            // A spider on the ground gets a ground blast. An airborne spider's explosion is placed
            // at the flesh spawn point instead.
            if( isGrounded )
                Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionSmall, thisTransform.position, thisTransform.rotation);
            else
            {
                Global.sceneController.DeployEffect(Global.EffectTypes.GrenadeExplosion, fleshDeployPointTransform.position , thisTransform.rotation);
                Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, fleshDeployPointTransform.position, thisTransform.rotation);
            }
            Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
            Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
        }
        else if (unitType == Global.UnitTypes.AirCarrier)
        {
            Global.sceneController.DeployEffect(Global.EffectTypes.RocketExplosion, fleshDeployPointTransform.position, thisTransform.rotation);
            Global.sceneController.DeployEffect(Global.EffectTypes.ExplosionParticle, fleshDeployPointTransform.position, thisTransform.rotation);
            Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
        }
        else if (unitType == Global.UnitTypes.Bomberman)
        {
            Global.sceneController.DeployEffect(Global.EffectTypes.GroundExplosionSmall, thisTransform.position, thisTransform.rotation);
            Global.sceneController.ShakeCamera(Global.ShakeTypes.Small);
            Global.soundManager.PlayFxSound(Global.soundManager.explosionBigSound);
        }

        // Uses the same death sounds as NormalDieState, but the Wizard here gets only the flame
        // effect.
        switch (unitType)
        {
            case Global.UnitTypes.Ghoul:
                Global.soundManager.PlayFxSound(Global.soundManager.ghoulDieSounds[UnityEngine.Random.Range(0, 2)]);
                break;

            case Global.UnitTypes.Warrior:
            case Global.UnitTypes.Bomberman:
                Global.soundManager.PlayFxSound(Global.soundManager.warriorDieSound);
                break;

            case Global.UnitTypes.Bat:
                Global.soundManager.PlayFxSound(Global.soundManager.batDieSound);
                break;

            case Global.UnitTypes.Wizard:
                Global.soundManager.PlayFxSound(Global.soundManager.wizardDieSound);
                Global.sceneController.DeployEffect(Global.EffectTypes.WizardDieFlame, thisTransform.position, thisTransform.rotation);
                break;

            case Global.UnitTypes.Spider:
                Global.soundManager.PlayFxSound(Global.soundManager.explosionSmallSound);
                break;

            case Global.UnitTypes.AirCarrier:
                Global.soundManager.PlayFxSound(Global.soundManager.airCarrierDieSound);
                break;

            case Global.UnitTypes.Mole:
                Global.soundManager.PlayFxSound(Global.soundManager.moleDieSound);
                break;

            case Global.UnitTypes.Tron:
                Global.soundManager.PlayFxSound(Global.soundManager.tronDieSound);
                break;

            case Global.UnitTypes.Scorpion:
                Global.soundManager.PlayFxSound(Global.soundManager.scorpionDieSound);
                break;
        }

        yield return null;

        // The integer Range excludes its maximum, so the count runs from the minimum up to the
        // maximum minus one.
        int fleshCount = UnityEngine.Random.Range(Global.unitMinFleshCounts[(int)unitType], Global.unitMaxFleshCounts[(int)unitType]);

        for (int i = 0; i < fleshCount; i++)
        {
			// Range(0, Count) gives any one of the FleshTypes.
			Global.FleshTypes fleshType = (Global.FleshTypes)UnityEngine.Random.Range(0, (int)Global.FleshTypes.Count);

            // X and z are random from -20 to 19 and y from 10 to 39 before normalizing, so every
            // piece flies upward. (0, 10, 0) becomes (0, 1, 0). The force is an integer from 5 to
            // 34.
            Global.sceneController.DeployFlesh(fleshType, fleshDeployPointTransform.position, UnityEngine.Quaternion.identity,
                new UnityEngine.Vector3(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(10, 40), UnityEngine.Random.Range(-20, 20)).normalized, UnityEngine.Random.Range(5, 35));
        }

        WorkOut();
    }

	/// <summary>
	/// A nuke death has no sound, effect or clip. The unit stops moving and is worked out on the
	/// next frame.
	/// </summary>
	protected virtual IEnumerator NukeDieState()
	{
		state = States.NukeDie;
        moveVect = UnityEngine.Vector3.zero;
		
		yield return null;
		
		WorkOut();
	}

    /// <summary>
    /// These base versions only record the state. MoleController gives them timed behavior.
    /// </summary>
    protected virtual IEnumerator DigUpState()
    {
        state = States.DigUp;

        yield return null;
    }

    protected virtual IEnumerator DigDownState()
    {
        state = States.DigDown;

        yield return null;
    }

    protected virtual IEnumerator LookAroundState()
    {
        state = States.LookAround;

        yield return null;
    }

	/// <summary>
	/// Flashes the hit material for 0.1 s. Setting sharedMaterial swaps the material reference
	/// rather than creating a per-instance copy.
	/// </summary>
	protected virtual IEnumerator HitMaterialChange()
	{
		bodyRenderer.sharedMaterial = hitMaterial;
		yield return new WaitForSeconds(0.1f);
		bodyRenderer.sharedMaterial = orgMaterial;
	}
}
