/*
 * Drops a carpet of bombing warheads along the x axis once the executer reaches its execute state.
 * Awake looks up four tagged scene objects that bound the run. ExecuteState then counts a
 * randomised timer down every frame, and each time it expires deploys a warhead 150 units up, one
 * step of 8 units further from the start point than the last. It stops once the distance covered
 * reaches the span between the start and end points.
 */
using System.Collections;
using UnityEngine;

public class BombingExecuterController : ExecuterController
{
    protected Transform bombingStartPointTransform;
    protected Transform bombingEndPointTransform;
    protected Transform bombingBackwardPointTransform;
    protected Transform bombingForwardPointTransform;

    void Awake()
    {
        // All four tagged objects must exist when Awake runs; FindGameObjectWithTag returns null
        // otherwise and reading .transform throws.
        bombingStartPointTransform = GameObject.FindGameObjectWithTag("BombingStartPoint").transform;
        bombingEndPointTransform = GameObject.FindGameObjectWithTag("BombingEndPoint").transform;
        bombingBackwardPointTransform = GameObject.FindGameObjectWithTag("UnitSpawnBackwardPoint").transform;
        bombingForwardPointTransform = GameObject.FindGameObjectWithTag("UnitSpawnForwardPoint").transform;
    }

    protected override IEnumerator ExecuteState()
    {
        float bombMakeTimeInterval = 0.25f;
        float intervalDistance = 8f;
        float remainBombMakeTime = bombMakeTimeInterval;
        float totalDistance = 0;

        while (state == States.Execute)
        {
            // The span is read from the live positions each frame. Example: start x 100 and end x
            // 20 give a span of 80, so the loop ends after 10 drops of 8 units.
            if (totalDistance >= Mathf.Abs(bombingStartPointTransform.position.x - bombingEndPointTransform.position.x))
            {
                break;
            }

            remainBombMakeTime -= Time.deltaTime;
            if (remainBombMakeTime <= 0)
            {
                // The next delay is drawn between 0.07 and 0.25 seconds, so drops come at
                // irregular times.
                remainBombMakeTime = UnityEngine.Random.Range(0.07f, bombMakeTimeInterval);

                Global.sceneController.DeployWarhead(Global.WarheadTypes.BombingWarhead,
                                                     campType,
                                                     new Vector3(bombingStartPointTransform.position.x - totalDistance + Random.Range(-intervalDistance, intervalDistance),
                                                                 150,
                                                                 Random.Range(bombingBackwardPointTransform.position.z, bombingForwardPointTransform.position.z)),
                                                     Quaternion.Euler(90, 0, 0));

                totalDistance += intervalDistance;
            }
            yield return null;
        }
    }
}
