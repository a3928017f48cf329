/*
 * Aims a shooter and launches a flying target. Shot puts yaw on the body and pitch on
 * headTransform, then deploys the target at the head's resulting pose through the SceneController
 * found by tag in Start.
 */
using UnityEngine;

public class FlyingTargetShooterController : MonoBehaviour
{
    public Transform headTransform;

    protected Transform thisTransform;
    protected SceneController sceneController;

    void Start ()
    {
        thisTransform = GetComponent<Transform>();

        sceneController = GameObject.FindGameObjectWithTag("SceneController").GetComponent<SceneController>();
    }

    /// <summary>
    /// Start must have run first. Only angle.x and angle.y are used, and z is ignored.
    /// </summary>
    public void Shot(Global.FlyingTargetTypes targetType, Vector3 angle)
    {
        thisTransform.rotation = Quaternion.Euler(new Vector3(0f, angle.y, 0f));
        headTransform.localRotation = Quaternion.Euler(new Vector3(angle.x, 0f, 0f));

        sceneController.DeployFlyingTarget(targetType, headTransform.position, headTransform.rotation);
    }
}
