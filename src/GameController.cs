using UnityEngine;
using Dordevel.UI;

/// <summary>
/// Starts the game scene: initialises the controllers in order, shows the game screen and
/// resumes the tutorial.
/// </summary>
public class GameController : MonoBehaviour
{
    [SerializeField] private ShopController shopController;
    [SerializeField] private OrderQueue orderQueue;
    [SerializeField] private FieldMovementController fieldMovementController;

    private void Start()
    {
        SoundController.Instance.Init();
        // Loads the resources and the saved game, which the controllers below read.
        GridController.Instance.Init();
        shopController.Init();
        orderQueue.Init();
        UIViewController.Instance.Init();
        ScreenController.Show<GameScreen>(null);

        // While the tutorial runs, scrolling, field movement and the common buttons stay off
        // until FinishStep_5_2.
        if (!TutorialController.Instance.isTutorComplete())
        {
            TutorialController.Instance.FreezeScrolls();
            fieldMovementController.SetMovePossibility(false);
            UIViewController.Instance.SetCommonButtonsVisivility(false);
        }
        TutorialController.Instance.StartNecessaryStep();
    }
}
