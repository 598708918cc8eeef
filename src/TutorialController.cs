/*
 * Runs a step-by-step first-run tutorial. Each step has a Start method that shows its overlay and
 * often raises a UI panel above its siblings or starts a pointer tween. Its Finish method undoes
 * that, saves the next TutorialProgressState and, in most steps, calls StartNecessaryStep to open
 * the next step. Every state change goes through SetTutorProgressState, which saves the game, so a
 * relaunch resumes at the saved step once StartNecessaryStep is called. Other objects pass in,
 * through the setters, the cells the pointer hands target and the customer that step 3_2
 * completes. While the tutorial runs, the UI canvas sorts at 30; the last step drops it to 2 and
 * unlocks scrolling, field movement and the common buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UI;
using UtilsClasses;

public class TutorialController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Cached by the Instance getter after the first scene search.
    /// </summary>
    private static TutorialController _instance;
       
    /// <summary>
    /// Overlays for each step and the UI elements they point at or raise; step_1_2_shopButton is
    /// also the anchor for the step 4_1 arrow.
    /// </summary>
    public GameObject step_1_1, customers, step_1_2, seedShop, step_1_2_arrow, step_1_2_shopButton, step_1_3;
    public GameObject step_2_1, scissors, step_2_2, step_2_2_hand,  step_2_3;
    public GameObject step_3_1, step_3_2, step_3_2_hand, step_3_3;
    public GameObject step_4_1, step_4_1_arrow, step_4_2, step_4_3, step_4_3_hand, step_4_4;
    public GameObject step_5_1, step_5_2, step_5_2_shopButton, step_5_2_arrow;
    public Canvas UiCanvas;

    /// <summary>
    /// The hand in step 2_2 swaps between these two sprites to show a press and release.
    /// </summary>
    [SerializeField] private Sprite handNormal;
    [SerializeField] private Sprite handPressed;

    /// <summary>
    /// Sibling indices the customers, seed shop and scissors panels return to after a step raises
    /// them. They must match those panels' places in the hierarchy, or finishing a step reorders
    /// them.
    /// </summary>
    private const int customersDefaultSiblingIndex = 0;
    private const int seedShopDefaultSiblingIndex = 1;
    private const int scissorsDefaultSiblingIndex = 5;

    /// <summary>
    /// cell1 is where the step 2_2 hand drags to and where the step 4_3 hand starts; cell2 is where
    /// the step 4_3 hand ends.
    /// </summary>
    private Cell cell1;
    private Cell cell2;
    /// <summary>
    /// The customer that FinishStep_3_2 completes; it must be set through
    /// SetCustomerTutorGameObject before that call.
    /// </summary>
    private GameObject customer;

    [SerializeField] private GestureController gestureController;
    [SerializeField] private FieldMovementController fieldMovementController;

    /// <summary>
    /// Lets StartStep_4_1 build its overlay only once. It is cleared when the overlay appears or
    /// the step finishes, after which StartStep_4_1 only closes popups.
    /// </summary>
    private bool isEarlyCall = true;
    private TutorialProgressState tutorialProgressState;

    #endregion


    #region Methods

    public TutorialProgressState GetTutorProgressEnum()
    {
        return tutorialProgressState;
    }

    /// <summary>
    /// Saves the whole game on every change, so progress persists step by step.
    /// </summary>
    public void SetTutorProgressState(TutorialProgressState launchedStep)
    {
        tutorialProgressState = launchedStep;
        ProgressController.Instance.SaveGame();
    }


    /// <summary>
    /// Opens whichever step the saved state names. Each Finish method saves the next state and
    /// calls this, which makes the chain. For example, FinishStep_1_1 saves tutorialStep1_2, and
    /// this then calls StartStep_1_2.
    /// </summary>
    public void  StartNecessaryStep()
    {
        // Once complete, no step opens. Any state not listed in the switch also opens nothing.
        if (tutorialProgressState == TutorialProgressState.tutorial_complete)
        {
            return;
        }
        else
        {
            switch (tutorialProgressState)
            {
                case TutorialProgressState.tutorialStep1_1:
                    StartStep_1_1();
                    break;
                case TutorialProgressState.tutorialStep1_2:
                    StartStep_1_2();
                    break;
                case TutorialProgressState.tutorialStep1_3:
                    StartStep_1_3();
                    break;
                case TutorialProgressState.tutorialStep2_1:
                    StartStep_2_1();
                    break;
                case TutorialProgressState.tutorialStep2_2:
                    StartStep_2_2();
                    break;
                case TutorialProgressState.tutorialStep2_3:
                    StartStep_2_3();
                    break;
                case TutorialProgressState.tutorialStep3_1:
                    StartStep_3_1();
                    break;
                case TutorialProgressState.tutorialStep3_2:
                    StartStep_3_2();
                    break;
                case TutorialProgressState.tutorialStep3_3:
                    StartStep_3_3();
                    break;
                case TutorialProgressState.tutorialStep4_1:
                    StartStep_4_1();
                    break;
                case TutorialProgressState.tutorialStep4_2:
                    StartStep_4_2();
                    break;
                case TutorialProgressState.tutorialStep4_3:
                    StartStep_4_3();
                    break;
                case TutorialProgressState.tutorialStep4_4:
                    StartStep_4_4();
                    break;
                case TutorialProgressState.tutorialStep5_1:
                    StartStep_5_1();
                    break;
                case TutorialProgressState.tutorialStep5_2:
                    StartStep_5_2();
                    break;
            }
        }
    }

    public bool isTutorComplete()
    {
        return tutorialProgressState == TutorialProgressState.tutorial_complete;
    }
    

    /// <summary>
    /// Turns off horizontal scrolling on both panels; FinishStep_5_2 is where this class turns it
    /// back on.
    /// </summary>
    public void FreezeScrolls()
    {
       customers.GetComponent<ScrollRect>().horizontal = false;
       seedShop.GetComponent<ScrollRect>().horizontal = false;
    }

    public Cell GetCell1()
    {
        return cell1;
    }

    public void SetCell1(Cell cell)
    {
        cell1 = cell;
    }

    public void SetCell2(Cell cell)
    {
        cell2 = cell;
    }

    public void SetCustomerTutorGameObject(GameObject go)
    {
        customer = go;
    }

    #endregion


    #region UnityMethods

    void Start()
    {       
        // A sort order of 30 draws the UI canvas above canvases with lower orders while the
        // tutorial runs; FinishStep_5_2 lowers it to 2.
        if (!isTutorComplete())UiCanvas.sortingOrder = 30;
    }

    #endregion


#region Step_1

    #region 1_1
    public void StartStep_1_1()
    {
        // Every Start method first closes the supply info popup, if one is shown, before showing
        // its overlay.
        UIViewController.Instance.ClosePopupsForTutor();
        step_1_1.SetActive(true);
        // Moving the customers panel to the end of its parent's children makes it render above its
        // siblings; FinishStep_1_1 returns it to index 0.
        customers.transform.SetAsLastSibling();
    }

    public void FinishStep_1_1()
    {
        step_1_1.SetActive(false);

        customers.transform.SetSiblingIndex(customersDefaultSiblingIndex);
        SetTutorProgressState(TutorialProgressState.tutorialStep1_2);
        // Every Finish method logs an analytics event under TutorialData, keyed by the step just
        // finished.
        Amplitude.Instance.logEvent(_define.TutorialData,new Dictionary<string, object>{ {_define.tutorialStep1_1, true}});
        StartNecessaryStep();
    }
    #endregion

    #region 1_2
    public void StartStep_1_2()
    {
        // The step's setup runs 0.1 s after the call, not immediately.
        LeanTween.delayedCall(0.1f, () =>
        {
            UIViewController.Instance.ClosePopupsForTutor();
            step_1_2.SetActive(true);

            // The arrow starts 4 units above the shop button and ping-pongs down to 2 units above
            // it, each leg taking 0.7 s. It bobs until FinishStep_1_2 cancels it.
            step_1_2_arrow.transform.position = new Vector3(step_1_2_shopButton.transform.position.x, step_1_2_shopButton.transform.position.y + 4, step_1_2_shopButton.transform.position.z);
            LeanTween.move(step_1_2_arrow, new Vector3(step_1_2_shopButton.transform.position.x, step_1_2_shopButton.transform.position.y + 2, step_1_2_shopButton.transform.position.z), 0.7f).setLoopPingPong();

            // Seed shop scrolling stays off after this step; it is re-enabled only in
            // FinishStep_5_2.
            seedShop.GetComponent<ScrollRect>().horizontal = false;
            seedShop.transform.SetAsLastSibling();
        });
    }

    public void FinishStep_1_2()
    {
        // Without this cancel, the ping-pong loop would keep running on the hidden arrow.
        LeanTween.cancel(step_1_2_arrow);
        step_1_2.SetActive(false);

        seedShop.transform.SetSiblingIndex(seedShopDefaultSiblingIndex);
        SetTutorProgressState(TutorialProgressState.tutorialStep1_3);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep1_2, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 1_3
    public void StartStep_1_3()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_1_3.SetActive(true);
    }

    public void FinishStep_1_3()
    {
        step_1_3.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep2_1);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep1_3, true } });
        StartNecessaryStep();
    }
    #endregion

#endregion Step_1


    #region Step_2

    #region 2_1
    public void StartStep_2_1()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_2_1.SetActive(true);
    }

    public void FinishStep_2_1()
    {
        step_2_1.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep2_2);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep2_1, true } });
        StartNecessaryStep();
    }

    #endregion

    #region 2_2

    public void StartStep_2_2()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_2_2.SetActive(true);

        step_2_2_hand.SetActive(true);
        // Scissors interaction is allowed for this step. Steps 2_3, 3_1 and 3_2 lock it again, and
        // FinishStep_3_2 reopens it.
        ScissorsController.Instance.SetInteractPossibility(true);
        // The hand rests 3 units right and 2 units up from the scissors; AnimateHand_2_2 returns
        // to this spot each cycle.
        step_2_2_hand.transform.position = new Vector3(scissors.transform.position.x + 3, scissors.transform.position.y + 2, scissors.transform.position.z);

        AnimateHand_2_2();

        // The hand is raised after the scissors, so it becomes the last sibling and draws on top
        // of them.
        scissors.transform.SetAsLastSibling();
        step_2_2_hand.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Loops a drag gesture with no end of its own. The hand shows the normal sprite at scale 2,
    /// then after 0.5 s it shows the pressed sprite and shrinks to 1.8 in 0.35 s. It then moves to
    /// cell1 in 1.5 s, returns to the scissors offset in 1.5 s, grows back to 2 in 0.35 s and shows
    /// the normal sprite. After another 0.5 s it calls itself again, so one cycle takes 4.7 s.
    /// </summary>
    private void AnimateHand_2_2()
    {
        step_2_2_hand.GetComponent<Image>().sprite = handNormal;
        step_2_2_hand.transform.localScale = Vector3.one * 2;

        // If no cell has been passed in, GridController.GetTutorCell is called before the move to
        // cell1 is built 0.85 s later.
        if (cell1 == null)
        {
            GridController.Instance.GetTutorCell();
        }

        LeanTween.delayedCall(0.5f, () =>
        {
            step_2_2_hand.GetComponent<Image>().sprite = handPressed;
            LeanTween.scale(step_2_2_hand, step_2_2_hand.transform.localScale * 0.9f, 0.35f).setOnComplete(() =>
            {
                LeanTween.move(step_2_2_hand, cell1.transform.position, 1.5f).setOnComplete(() =>
                {
                    LeanTween.move(step_2_2_hand, new Vector3(scissors.transform.position.x + 3, scissors.transform.position.y + 2, scissors.transform.position.z), 1.5f).setOnComplete(() =>
                    {
                        LeanTween.scale(step_2_2_hand, Vector3.one * 2, 0.35f).setOnComplete(() =>
                        {
                            step_2_2_hand.GetComponent<Image>().sprite = handNormal;
                            LeanTween.delayedCall(0.5f, AnimateHand_2_2);
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Reverses StartStep_2_2: returns the scissors to index 5, stops the hand's tweens and hides
    /// it, then saves 2_3 and opens it.
    /// </summary>
    public void FinishStep_2_2()
    {
        step_2_2.SetActive(false);

        scissors.transform.SetSiblingIndex(scissorsDefaultSiblingIndex);
        LeanTween.cancel(step_2_2_hand);
        step_2_2_hand.SetActive(false);
        SetTutorProgressState(TutorialProgressState.tutorialStep2_3); 
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep2_2, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 2_3

    /// <summary>
    /// Does the same cleanup as FinishStep_2_2 but goes straight to 3_1, locks the scissors and
    /// logs no analytics event.
    /// </summary>
    public void SkipStep_2_3()
    {
        step_2_2.SetActive(false);

        scissors.transform.SetSiblingIndex(scissorsDefaultSiblingIndex);
        LeanTween.cancel(step_2_2_hand);
        step_2_2_hand.SetActive(false);
        SetTutorProgressState(TutorialProgressState.tutorialStep2_3);
        SetTutorProgressState(TutorialProgressState.tutorialStep3_1);
        ScissorsController.Instance.SetInteractPossibility(false);
        StartNecessaryStep();
    }
    

    /// <summary>
    /// The scissors stay locked while this overlay shows; FinishStep_2_3 unlocks them.
    /// </summary>
    public void StartStep_2_3()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        ScissorsController.Instance.SetInteractPossibility(false);
        step_2_3.SetActive(true);
    }



    /// <summary>
    /// Unlike most Finish methods, this does not open the next step itself. The saved state is 3_1,
    /// so the next StartNecessaryStep call opens it.
    /// </summary>
    public void FinishStep_2_3()
    {
        step_2_3.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep3_1);
        ScissorsController.Instance.SetInteractPossibility(true);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep2_3, true } });
    }
    #endregion

    #endregion Step_2


    #region Step_3

    #region 3_1

    public void StartStep_3_1()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        // Closes 2_3 first if it is still open, so both overlays never show together and the
        // scissors it frees are locked again.
        if (step_2_3.activeSelf)FinishStep_2_3();
        ScissorsController.Instance.SetInteractPossibility(false);
        step_3_1.SetActive(true);
    }

    public void FinishStep_3_1()
    {
        step_3_1.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep3_2);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep3_1, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 3_2
    public void StartStep_3_2()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        ScissorsController.Instance.SetInteractPossibility(false);
        step_3_2.SetActive(true);

        // The hand pulses between its current scale and 1.8, taking 0.5 s each way, until
        // FinishStep_3_2 cancels it.
        LeanTween.scale(step_3_2_hand, Vector3.one * 1.8f, 0.5f).setLoopPingPong();
    }

    /// <summary>
    /// Completes the tutorial customer's order and plays the coin sound. It hides the customer's
    /// reward layout and order background and disables its button. Then it stops the pulse and
    /// opens step 3_3 after 0.5 s.
    /// </summary>
    public void FinishStep_3_2()
    {
        ScissorsController.Instance.SetInteractPossibility(true);

        CustomerView customerView = customer.GetComponent<CustomerView>();
        // A new CanvasGroup is added on each call. With interactable and blocksRaycasts off, the
        // customer ignores clicks; because ignoreParentGroups is false, parent groups still apply.
        CanvasGroup customerCanvasGroup = customer.AddComponent<CanvasGroup>();
        customerCanvasGroup.interactable = false;
        customerCanvasGroup.blocksRaycasts = false;
        customerCanvasGroup.ignoreParentGroups = false;
        customerView.GetRewardLayout().SetActive(false);
        customerView.GetOrderBackGround().SetActive(false);
        customerView.SetCanvasGroup(customerCanvasGroup);
        customerView.CompleteOrder();
        customerView.DisableButton();
        SoundController.Instance.PlaySound(_define.CoinReceived);

        LeanTween.cancel(step_3_2_hand);
        step_3_2.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep3_3);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep3_2, true } });
        LeanTween.delayedCall(0.5f, StartNecessaryStep);
    }
    #endregion

    #region 3_3
    public void StartStep_3_3()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_3_3.SetActive(true);
    }

    public void FinishStep_3_3()
    {
        step_3_3.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep4_1);
        // The state is saved before the 5 s delay, so a relaunch during the wait opens 4_1 as soon
        // as StartNecessaryStep runs.
        LeanTween.delayedCall(5, StartNecessaryStep);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep3_3, true } });
    }
    #endregion

    #endregion Step_3


    #region Step_4

    #region 4_1

    public void StartStep_4_1()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        // Only the first call in a session builds the overlay. The 0.1 s delay matches the one in
        // StartStep_1_2.
        if (isEarlyCall)
        {
            LeanTween.delayedCall(0.1f, () =>
            {
                isEarlyCall = false;
                step_4_1.SetActive(true);

                // Reuses the step 1_2 shop button as the anchor, so the arrow bobs from 4 units to
                // 2 units above it, each leg taking 0.7 s.
                step_4_1_arrow.transform.position = new Vector3(step_1_2_shopButton.transform.position.x, step_1_2_shopButton.transform.position.y + 4, step_1_2_shopButton.transform.position.z);
                LeanTween.move(step_4_1_arrow, new Vector3(step_1_2_shopButton.transform.position.x, step_1_2_shopButton.transform.position.y + 2, step_1_2_shopButton.transform.position.z), 0.7f).setLoopPingPong();

                seedShop.GetComponent<ScrollRect>().horizontal = false;
                seedShop.transform.SetAsLastSibling(); 
            });
        }
    }

    public void FinishStep_4_1()
    {
        isEarlyCall = false;
        LeanTween.cancel(step_4_1_arrow);
        step_4_1.SetActive(false);

        seedShop.transform.SetSiblingIndex(seedShopDefaultSiblingIndex);
        SetTutorProgressState(TutorialProgressState.tutorialStep4_2);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep4_1, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 4_2
    public void StartStep_4_2()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_4_2.SetActive(true);
    }

    public void FinishStep_4_2()
    {
        step_4_2.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep4_3);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep4_2, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 4_3
    /// <summary>
    /// cell1 and cell2 fall back to the tutorial cells. The hand moves from cell1 to cell2 in 0.75 s
    /// and jumps back to cell1 on each repeat, with no limit to the repeats.
    /// </summary>
    public void StartStep_4_3()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        gestureController.ResetTutoHideState();
        step_4_3.SetActive(true);
        // After a relaunch the cells are unset and the tutorial cells are used.
        if (cell1 == null) GridController.Instance.GetTutorCell();
        if (cell2 == null) GridController.Instance.GetSecondTutorCell();

        step_4_3_hand.transform.position = cell1.transform.position;
        LeanTween.move(step_4_3_hand, cell2.transform.position, 0.75f).setLoopCount(-1);
    }

    /// <summary>
    /// FinishStep_4_3 only advances the state, so the overlay and the looping hand are removed
    /// here.
    /// </summary>
    public void HideStep_4_3()
    {
        LeanTween.cancel(step_4_3_hand);
        step_4_3.SetActive(false);
    }

    public void FinishStep_4_3()
    {
        SetTutorProgressState(TutorialProgressState.tutorialStep4_4);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep4_3, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 4_4
    public void StartStep_4_4()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_4_4.SetActive(true);
    }

    /// <summary>
    /// Saves 5_1 without opening it, so step 5_1 waits for the next StartNecessaryStep call.
    /// </summary>
    public void FinishStep_4_4()
    {
        step_4_4.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep5_1);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep4_4, true } });
    }
    #endregion

    #endregion Step_4


    #region Step_5

    #region 5_1
    public void StartStep_5_1()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_5_1.SetActive(true);
    }

    public void FinishStep_5_1()
    {
        step_5_1.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorialStep5_2);
        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep5_1, true } });
        StartNecessaryStep();
    }
    #endregion

    #region 5_2
    public void StartStep_5_2()
    {
        UIViewController.Instance.ClosePopupsForTutor();
        step_5_2.SetActive(true);

        // Same bob as step 1_2, anchored to this step's shop button: from 4 units to 2 units above
        // it, 0.7 s per leg.
        step_5_2_arrow.transform.position = new Vector3(step_5_2_shopButton.transform.position.x, step_5_2_shopButton.transform.position.y + 4, step_5_2_shopButton.transform.position.z);
        LeanTween.move(step_5_2_arrow, new Vector3(step_5_2_shopButton.transform.position.x, step_5_2_shopButton.transform.position.y + 2, step_5_2_shopButton.transform.position.z), 0.7f).setLoopPingPong();
    }

    /// <summary>
    /// Ends the tutorial. It stops the arrow and saves the complete state. It then re-enables
    /// scrolling on both panels, field movement and the common buttons, and lowers the canvas sort
    /// order from 30 to 2.
    /// </summary>
    public void FinishStep_5_2()
    {
        LeanTween.cancel(step_5_2_arrow);
        step_5_2.SetActive(false);

        SetTutorProgressState(TutorialProgressState.tutorial_complete);
        // Logs the numeric value of the complete state.
        Debug.Log((int)GetTutorProgressEnum());

        seedShop.GetComponent<ScrollRect>().horizontal = true;
        customers.GetComponent<ScrollRect>().horizontal = true;

        fieldMovementController.SetMovePossibility(true);
        UIViewController.Instance.SetCommonButtonsVisivility(true);

        Amplitude.Instance.logEvent(_define.TutorialData, new Dictionary<string, object> { { _define.tutorialStep5_2, true } });
        UiCanvas.sortingOrder = 2;
    }
    #endregion

    #endregion Step_5

    #region SetInstance

    /// <summary>
    /// On first access, finds the first TutorialController in the scene and caches it. If none
    /// exists, this returns null and searches again on the next access.
    /// </summary>
    public static TutorialController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TutorialController>();
            }
            return _instance;
        }
    } 
    #endregion SetInstance
}
