// BattleScene's pause panel as its scene file wires it: the BGM, FX and vibrate toggles call the
// controller's handlers when pressed (after the toggle has switched its state), so `click
// OnBgmButtonClicked` presses the toggle itself; Resume, Restart and Exit are buttons of the panel.
public static partial class Scenes
{
    static void BattleModes(BattleSceneController b)
    {
        Bind(b.bgmButton, b, "OnBgmButtonClicked");
        Bind(b.fxButton, b, "OnFxButtonClicked");
        Bind(b.vibrateButton, b, "OnVibrateButtonClicked");
        Under(BattleButton(b, b.pausePanel, "resumeButton", "OnResumeButtonClicked").gameObject, b.pauseResumeText);
        Under(BattleButton(b, b.pausePanel, "restartButton", "OnRestartButtonClicked").gameObject, b.pauseRestartText);
        Under(BattleButton(b, b.pausePanel, "exitButton", "OnExitButtonClicked").gameObject, b.pauseExitText);
    }
}
