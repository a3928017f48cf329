// BattleScene's trap and support buttons as its scene file wires them: Done on the trap panel, the
// OK button of the alert and the exit button of the enemy info panel (which have no fields), and the TNT and star shell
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
        BattleButton(b, b.alertPanel, "alertOkButton", "OnAlertOKButtonClicked");
        BattleButton(b, b.enemyInfoPanel, "enemyInfoExitButton", "OnEnemyInfoExitButtonClicked");
    }
}
