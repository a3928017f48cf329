/*
 * Skips the base Awake setup, then on Start sets testSlider.Value to 0.5 and yields one frame.
 */
using UnityEngine;
using System.Collections;

public class PerformanceTestSceneController : SceneController
{       
    public UISlider testSlider;

    protected override void Awake()
    {
    }
   
    protected override IEnumerator Start()
    {
        testSlider.Value = 0.5f;
        yield return null;
    }
}
