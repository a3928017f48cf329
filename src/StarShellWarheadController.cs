/*
 * A flare warhead that deploys motionless and runs MoveState, which drives both its motion and the
 * scene lighting. For about one second the night materials blend toward the flare colours. The
 * flare then falls at 6.5 units per second, holding the flare colours until FixedUpdate marks it
 * triggered at y 0 or below. It then blends back over about a second, clears
 * Global.isStarShellExist and calls WorkOut. FixedUpdate never calls Burst, so the flare damages
 * nothing.
 */
using System.Collections;
using UnityEngine;

public class StarShellWarheadController : WarheadController
{
    public BillboardEffect starShellBillboard;
    
    protected override void Start()
    {
        base.Start();
    }
    
    protected override void FixedUpdate()
    {
        if (!isTriggered)
        {
            MoveProcess();
            if (thisTransform.position.y <= 0)
            {
                // This flag is the only exit from MoveState's falling loop.
                isTriggered = true;
            }
        }
    }
    
    public override void Deploy(Vector3 position, Quaternion rotation)
    {
        base.Deploy(position, rotation);

        // base.Deploy sets a forward velocity; clearing it keeps the flare hovering while the
        // lights fade in.
        moveVect = Vector3.zero;

        StartCoroutine(MoveState());
    }
    
    public override void WorkOut()
    {
        base.WorkOut();
    }
    
    protected IEnumerator MoveState()
    {
        Debug.Log("StarShell Move Enter");

        // The flag stays true from fade-in through fade-out.
        Global.isStarShellExist = true;

        float lerpedStep = 0f;
        moveVect = Vector3.zero;

        // lerpedStep adds up frame times, so the fade lasts about one second, and the last value
        // can pass 1. Example: 0.98 + 0.05 gives a final blend of 1.03.
        while (lerpedStep < 1.0f)
        {
            lerpedStep += Time.deltaTime;
            // Lighting changes are skipped when the night vision goggles are owned or the sniper
            // rifle is in use, which keep their own lighting (the goggles win over the flare).
            if (!Global.haveAssistances[(int)Global.AssistanceTypes.NightVision] &&
                Global.currentWeaponType != Global.WeaponTypes.SniperRifle)
            {
                ((BattleSceneController)Global.sceneController).ChangeMaterialColorType(Global.MaterialColorTypes.Night,
                                                                                        Global.MaterialColorTypes.NightStarShell,
                                                                                        lerpedStep);
            }
            yield return null;
        }

        // The fall begins only after the fade-in has finished.
        moveVect = new Vector3(0, -6.5f, 0);

        while (true)
        {
            // The flare colour is applied again every frame of the fall, as long as the goggles
            // are not owned and the sniper rifle is not in use.
            if (!Global.haveAssistances[(int)Global.AssistanceTypes.NightVision] &&
                Global.currentWeaponType != Global.WeaponTypes.SniperRifle)
            {
                ((BattleSceneController)Global.sceneController).ChangeMaterialColorType(Global.MaterialColorTypes.NightStarShell);
            }
            if (isTriggered)
            {
                break;
            }
            yield return null;
        }

        // The flare stops at the ground while the lighting fades back to night.
        moveVect = Vector3.zero;
        lerpedStep = 0f;
        while (lerpedStep < 1.0f)
        {
            lerpedStep += Time.deltaTime;
            if (!Global.haveAssistances[(int)Global.AssistanceTypes.NightVision] &&
                Global.currentWeaponType != Global.WeaponTypes.SniperRifle)
            {
                ((BattleSceneController)Global.sceneController).ChangeMaterialColorType(Global.MaterialColorTypes.NightStarShell,
                                                                                        Global.MaterialColorTypes.Night,
                                                                                        lerpedStep);
            }
            yield return null;
        }

        // The flag is cleared only after the fade-out has ended.
        Global.isStarShellExist = false;

        WorkOut();
    }
}
