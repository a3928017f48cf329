// BattleScene's trap and support buttons as its scene file wires them: Done on the trap panel, the
// OK button of the alert, the exit button of the enemy info panel, and the TNT and star shell
// buttons on the play panel call the controller's handlers when pressed, so `click
// OnTntButtonClicked` presses the button itself (not while it is hidden, inactive or disabled).
using UnityEngine;

public static partial class Scenes
{
    static void BattleSupport(BattleSceneController b)
    {
        Bind(b.trapCompleteButton, b, "OnTrapCompletedButtonClicked");
        Bind(b.tntButton, b, "OnTntButtonClicked");
        Bind(b.starShellButton, b, "OnStarShellButtonClicked");
        Bind(BattlePanelButton(b.alertPanel, "alertOkButton"), b, "OnAlertOKButtonClicked");
        Bind(BattlePanelButton(b.enemyInfoPanel, "enemyInfoExitButton"), b, "OnEnemyInfoExitButtonClicked");
    }

    /// <summary>A button under the panel, which has no field of its own in the controller.</summary>
    static UIButton BattlePanelButton(GameObject panel, string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Renderer>();
        go.transform.parent = panel.transform;
        return go.AddComponent<UIButton>();
    }
}
