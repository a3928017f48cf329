/*
 * Plays the intro movie full screen, then loads the title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroSceneController : SceneController
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        base.Start();
        yield return null; //メインループを開始するのに必要
        // CancelOnInput lets a tap end the movie early, and Unity stays paused until playback
        // stops.
        Handheld.PlayFullScreenMovie("WatchTower.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        yield return new WaitForEndOfFrame();
        Application.LoadLevel("TitleScene");
    }
}
