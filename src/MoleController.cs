/*
 * A Mole tunnels toward its goal in short bursts. March moves it for at most marchTime seconds and
 * then starts DigUp. If it has reached the goal it attacks; otherwise it runs LookAround, then
 * DigDown, and marches again. The dust emitter runs only during March and DigDown. Base OnHit does
 * not stagger a mole in any of these four tunnel states.
 */
using UnityEngine;
using System.Collections;

public class MoleController : EnemyController
{
    public float marchTime;
    public float digUpTime;
    public float digDownTime;
    public float lookAroundTime;
    public ParticleEmitter dustParticleEmitter;

    /// <summary>
    /// Reset to marchTime at the start of every March, so each burst is timed separately.
    /// </summary>
    protected float remainMarchTime;
    /// <summary>
    /// Cleared in Deploy so that every deployment starts short of the goal. Once set, the next
    /// DigUp leads to an attack instead of another tunnel cycle.
    /// </summary>
    protected bool isArrived;

    public MoleController()
    {
    }

    protected override void Start()
    {
        base.Start();

        bodyAnimationTarget["DigUp"].speed = 0.5f;
        bodyAnimationTarget["DigDown"].speed = 0.5f;
        bodyAnimationTarget["NormalDie"].speed = 1.3f;
        bodyAnimationTarget["HeadShotDie"].speed = 0.8f;
    }

    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        dustParticleEmitter.emit = false;
        isArrived = false;
    }

    protected override IEnumerator MarchState()
    {
        state = States.March;

        remainMarchTime = marchTime;

        bodyAnimationTarget.CrossFade("March");
        moveVect = UnityEngine.Vector3.zero;
        moveVect.x = marchSpeed;
        dustParticleEmitter.emit = true;

        while (true)
        {
            yield return null;

            MoveProcess();

            // Uses > rather than >=, and unlike the base March it does not clamp x to
            // goalPositionX.
            if (thisTransform.position.x > goalPositionX)
            {
                isArrived = true;

                StartCoroutine(DigUpState());
                break;
            }
            else
            {
                // The timer counts down only while the mole is short of the goal. With marchTime
                // 2, the mole surfaces after about two seconds of movement.
                remainMarchTime -= Time.deltaTime;
                if (remainMarchTime <= 0f)
                {
                    StartCoroutine(DigUpState());
                    break;
                }
            }
		}
	}

    protected override IEnumerator DigUpState()
    {
        state = States.DigUp;

        bodyAnimationTarget.Play("DigUp");
        moveVect = UnityEngine.Vector3.zero;
        dustParticleEmitter.emit = false;

        yield return new WaitForSeconds(digUpTime);

        // After arriving the mole attacks. The base PrimaryAttack then goes to IdleState, which
        // keeps attacking while x stays at or past the goal.
        if (isArrived)
            StartCoroutine(PrimaryAttackState());
        else
            StartCoroutine(LookAroundState());
    }

    protected override IEnumerator DigDownState()
    {
        state = States.DigDown;

        bodyAnimationTarget.CrossFade("DigDown");
        moveVect = UnityEngine.Vector3.zero;
        dustParticleEmitter.emit = true;

        yield return new WaitForSeconds(digDownTime);

        StartCoroutine(MarchState());
    }

    protected override IEnumerator LookAroundState()
    {
        state = States.LookAround;

        bodyAnimationTarget.CrossFade("LookAround");
        moveVect = UnityEngine.Vector3.zero;
        dustParticleEmitter.emit = false;

        yield return new WaitForSeconds(lookAroundTime);

        StartCoroutine(DigDownState());
    }
}
