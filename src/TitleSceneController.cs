/*
 * Runs the title screen. Start, itself a coroutine, plays the title music, lays out and scales the
 * UI, sets localized texts, then animates the background, the title and the tap prompt in timed
 * stages. After that it waits for a tap, disables the buttons and fades out into the slot scene.
 * The start button reaches the same ToSlotScene path after stopping that wait. The device back
 * button toggles a quit panel and sets Time.timeScale to 0 while it is open, so the timed stages
 * stall until No sets it back to 1.
 */
using System.Collections;
using UnityEngine;

public class TitleSceneController : SceneController
{
	public Texture2D cameraFadeTexture;
	
	public GameObject UIs;

	public SpriteText touchToStartText;
	public PackedSprite title;
	public GameObject background;
	public SpriteText versionLabel;

    public UIButton startButton;
    public UIButton leaderBoardButton;
    public UIButton archievementsButton;

    public float waitTime;
	
	public GameObject askQuitPanel;
	public SpriteText askQuitText;
	public SpriteText yesAnswerLabel;
	public SpriteText noAnswerLabel;
	
	protected bool isSecondPage;
	
	protected float remainWaitTime;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
		base.Start();
		
		UnloadUnusedAssets();

        Global.soundManager.PlayBgm(SoundManager.BgmTypes.TitleMusic);

        RelocateAllUIs();
        ReScaleAllUIs();
		
		title.Hide(true);
		versionLabel.Text = "Ver. 0.5";
		
		touchToStartText.Text = Localize.textTitleTouchToStart;
		// Stopping tweens already on the prompt keeps the looping fade from stacking on an earlier
		// one.
		iTween.Stop(touchToStartText.gameObject);
		// Fading from alpha 0 with a ping-pong loop of 1.5 seconds makes the prompt blink, but
		// Hide(true) keeps it unseen until the title stage ends.
		iTween.FadeFrom(touchToStartText.gameObject, iTween.Hash("alpha", 1, "amount", 0,
				"looptype", iTween.LoopType.pingPong, "time", 1.5F));
		touchToStartText.Hide(true);

		remainWaitTime = waitTime;
		
		askQuitPanel.SetActiveRecursively(false);
		askQuitText.Text = Localize.textTitleAskQuit;
		yesAnswerLabel.Text = Localize.textAlertYes;
		noAnswerLabel.Text = Localize.textAlertNo;
		
		StartCoroutine(FadeInScene());
		
		// The background starts at 95% scale and 100 units to the right, and over 7 linear seconds
		// it slides back those 100 units while growing to scale 1.
		background.transform.localScale = new Vector3(0.95F, 0.95F, 0.95F);
		background.transform.localPosition += new Vector3(100, 0, 0);
		iTween.Stop(background);
		iTween.MoveBy(background, iTween.Hash(
			"x", -100,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"time", 7));
		
		iTween.ScaleTo(background, iTween.Hash(
			"x", 1,
			"y", 1,
			"easetype", iTween.EaseType.linear,
			"time", 7));
		
		// The title shows 2 seconds in and the prompt 2 seconds later, so 4 seconds in all; both
		// waits use scaled time.
		yield return new WaitForSeconds(2);
		
		title.Hide(false);
		iTween.Stop(title.gameObject);
		// The title fades in from alpha 0 over 3 seconds while rising 15 units over 2 seconds.
		iTween.FadeFrom(title.gameObject, iTween.Hash("alpha", 1, "amount", 0,
				"easetype", iTween.EaseType.linear, "time", 3));
		iTween.MoveBy(title.gameObject, iTween.Hash(
			"y", 15,
			"time", 2));
		
		yield return new WaitForSeconds(2);

		touchToStartText.Hide(false);
		
        // Waits from the next frame on, so a press in the frame the prompt appears is not taken;
        // any tap starts the slot scene, not only the start button, but not one while the quit
        // panel is open. The buttons are disabled then, so the start button cannot start it again.
        while (true)
        {
            yield return null;
            if (Input.GetMouseButtonDown(0) && !askQuitPanel.active)
            {
                break;
            }
        }
        EnableAllButtons(false);
        StartCoroutine(ToSlotScene());
    }

    /// <summary>
    /// True sets all three buttons to NORMAL and false sets them to DISABLED.
    /// </summary>
    private void EnableAllButtons(bool enable)
    {
        if (enable)
        {
            startButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            leaderBoardButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            archievementsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        else
        {
            startButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            leaderBoardButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            archievementsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
    }
    public void OnStartButtonClicked()
    {
        // Buttons are disabled first so repeated clicks during the fade cannot start a second
        // scene load, and the tap loop is stopped for the same reason.
        StopAllCoroutines();
        EnableAllButtons(false);
        Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);
        StartCoroutine(ToSlotScene());
    }

    IEnumerator ToSlotScene()
    {
        // Yielding on the fade means the level loads only once the fade-out has finished.
        yield return StartCoroutine(FadeOutScene());
        Application.LoadLevel("SlotScene");
    }
	
	public override void OnDeviceBackButtonClicked ()
	{
		// Time freezes first. If the panel is already open, No hides it and sets the time scale
		// back to 1, so pressing back again closes the panel.
		Time.timeScale = 0;
		if (askQuitPanel.gameObject.active)
		{
			OnQuitNoButtonClicked();
		}
		else
		{
			askQuitPanel.SetActiveRecursively(true);
		}
	}
	
    public void OnQuitYesButtonClicked()
    {
		Time.timeScale = 0;
		Application.Quit();
    }

    public void OnQuitNoButtonClicked()
    {
		askQuitPanel.SetActiveRecursively(false);
		Time.timeScale = 1;
    }
}
