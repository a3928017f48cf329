/*
 * A nuke warhead that flies until it overlaps a stage obstacle or drops to y 0. It then runs a
 * timed burst in place of the base one: a flash effect and a vibration, a scene flash after one
 * second, and after another second damage to every enemy unit in the list, whatever its distance.
 * WorkOut follows.
 */
using System.Collections;
using UnityEngine;

public class NukeWarheadController : WarheadController
{
    protected override void FixedUpdate()
    {
        if (!isTriggered)
        {
            MoveProcess();
            // Only the background test is used, so units in its path do not stop it.
            if (CheckCollideWithBackgrounds())
            {
                isTriggered = true;
                StartCoroutine(BurstState());
            }
        }
    }

    protected IEnumerator BurstState()
    {
        moveVect = Vector3.zero;

        Global.sceneController.DeployEffect(Global.EffectTypes.FlashBang, new Vector3(thisTransform.position.x, 6, thisTransform.position.z), Quaternion.identity);
        Global.Vibrate();
        // The two one-second waits place the scene flash and the damage two seconds after contact.
        yield return new WaitForSeconds(1);

        Global.sceneController.OnShowNukeFlash();
        yield return new WaitForSeconds(1);

        switch (campType)
        {
            case Global.CampTypes.Player:
                foreach (UnitController ec in Global.enemyUnitControllerList)
                {
                    // No overlap test is made; every registered enemy takes the full warhead
                    // damage.
                    ec.OnHit(Global.warheadDamages[(int)warheadType], damageType, thisTransform.position, false);
                }
                break;
        }

        yield return null;

        WorkOut();
    }
}
