/*
 * A Warrior adds a club sound to each base damage hit, gives its March clip a random speed from
 * 1.2 to 1.5, and after one frame rushes at level 1 or higher or marches otherwise. It has no
 * OnHit case of its own, so every non-lethal hit staggers it.
 */
using UnityEngine;
using System.Collections;

public class WarriorController : EnemyController
{
    public WarriorController()
    {
    }

    protected override void Start()
    {
        base.Start();

        bodyAnimationTarget["March"].speed = 1.2f + UnityEngine.Random.Range(0f, 0.3f);
        bodyAnimationTarget["PrimaryAttack"].speed = 0.65f;
        bodyAnimationTarget["HeadShotDie"].speed = 0.42f;
    }

    protected override void OnAttackTime()
    {
        base.OnAttackTime();

        Global.soundManager.PlayFxSound(Global.soundManager.clubHitSound);
    }

    protected override IEnumerator AppearState()
    {
        state = States.Appear;

        yield return null;

		bodyRenderer.enabled = true;
		
		if( level >= 1 )
            StartCoroutine(RushState());
        else
        {
            StartCoroutine(MarchState());
        }
    }
}
