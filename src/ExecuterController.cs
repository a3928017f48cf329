/*
 * Runs a small state machine for executers through reflection. NextState builds a method name from
 * the current state plus "State" and starts that method as a coroutine. Start begins at
 * Initialize, the enum's default value, which waits one frame and moves to Wait. WaitState counts
 * waitTime down and then switches to Execute, whose coroutine subclasses override.
 */
using System.Collections;
using UnityEngine;

public class ExecuterController : MonoBehaviour
{
    public Global.ExecuterTypes executerType;
    public Global.CampTypes campType;

    public float waitTime;

    protected States state;
    protected States lastState;

    protected enum States
    {
        Initialize,
        Wait,
        Execute
    }

    void Start()
    {
        NextState();
    }

    protected void NextState()
    {
        string methodName = state.ToString() + "State";
        // NonPublic | Instance finds the protected state methods here and their overrides in
        // subclasses; a state with no matching method leaves mInfo null, and Invoke then throws.
        System.Reflection.MethodInfo mInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        StartCoroutine((IEnumerator)mInfo.Invoke(this, null));
    }

    protected IEnumerator InitializeState()
    {
        yield return null;

        state = States.Wait;
        lastState = States.Initialize;

        NextState();
    }

    protected IEnumerator WaitState()
    {
        float remainStateTime = waitTime;
        while (state == States.Wait)
        {
            // With a waitTime of 0 or less the first pass already breaks, so Execute starts in the
            // same frame without a yield.
            remainStateTime -= Time.deltaTime;
            if (remainStateTime <= 0)
            {
                state = States.Execute;
                break;
            }

            yield return null;
        }

        lastState = States.Wait;

        NextState();
    }

    /// <summary>
    /// NextState is never called after Execute, so the machine stops once this coroutine finishes.
    /// </summary>
    protected virtual IEnumerator ExecuteState()
    {
        yield return null;
    }
}
