/*
 * Flies a flesh piece along a ballistic path. Deploy places and activates it with a launch
 * velocity and a random spin. Update applies gravity and spin each frame, and once y is at or
 * below 0, WorkOut queues it in the nominee list and deactivates it.
 */
using UnityEngine;

public class FleshController : MonoBehaviour
{
    public Global.FleshTypes fleshType;

    protected GameObject thisGameObject;
    protected Transform thisTransform;
    protected Vector3 moveVect;
    protected Vector3 rotationVect;

    void Awake()
    {
        thisGameObject = gameObject;
        thisTransform = transform;
    }

    public void Deploy(Vector3 position, Quaternion rotation, Vector3 moveAngle, float moveForce)
    {
        thisTransform.position = position;
        thisTransform.rotation = rotation;

        thisGameObject.SetActiveRecursively(true);

        moveVect = moveAngle * moveForce;
        // The spin axis is a random normalised direction, and the speed is 100 to 799 degrees per
        // second because the integer Range excludes 800.
        rotationVect = new Vector3(UnityEngine.Random.Range(-180, 180), UnityEngine.Random.Range(-180, 180), UnityEngine.Random.Range(-180, 180)).normalized * UnityEngine.Random.Range(100, 800);
    }

    public void WorkOut()
    {
        Global.nomineeFleshControllerList.Add(this);
        thisGameObject.SetActiveRecursively(false);
    }

    void Update()
    {
        // The ground test runs before the move, so the piece still moves during the frame in which
        // it is deactivated.
        if (thisTransform.position.y <= 0)
        {
            WorkOut();
        }

        moveVect.y -= Global.GravityForce * Time.deltaTime;

        thisTransform.Translate(moveVect * Time.deltaTime, Space.World);
        thisTransform.Rotate(rotationVect * Time.deltaTime);
    }
}
