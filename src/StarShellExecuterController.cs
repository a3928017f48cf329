/*
 * Plays the nuke sound, waits three seconds, deploys one star shell warhead at the shared base
 * position, and then ends the execute state.
 */
using System.Collections;
using UnityEngine;

public class StarShellExecuterController : ExecuterController
{
    protected override IEnumerator ExecuteState()
    {
        Global.soundManager.PlayFxSound(Global.soundManager.nukeSound);

        yield return new WaitForSeconds(3.0f);

        Global.sceneController.DeployWarhead(Global.WarheadTypes.StarShellWarhead,
                                             campType,
                                             Global.starShellDeployBasePosition,
                                             Quaternion.identity);
        yield return null;
    }
}
