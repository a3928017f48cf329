/*
 * Deploys one nuke warhead at the shared nuke deploy point, plays the nuke sound, and then ends
 * the execute state.
 */
using System.Collections;
using UnityEngine;

public class NukeExecuterController : ExecuterController
{
    protected override IEnumerator ExecuteState()
    {
        Global.sceneController.DeployWarhead(Global.WarheadTypes.NukeWarhead, campType, Global.nukeDeployPointTransform.position, Global.nukeDeployPointTransform.rotation);
        Global.soundManager.PlayFxSound(Global.soundManager.nukeSound);
        yield return null;
    }
}
