/*
 * Drives the drag-to-cut harvesting tool: touching the scissors starts a drag, cells the finger
 * passes over are harvested, and lifting the finger ends it and saves. Update does all of this
 * from the first touch each frame, gated by isInteractible, which SetInteractPossibility changes
 * and which, in some tutorial steps, also ends a drag. isHarvestMode marks an active drag and is
 * exposed through GetDragState. While it is set, the scissors' own collider is off and a separate
 * animated copy follows the finger.
 */
using UnityEngine;

public class ScissorsController : MonoBehaviour
{
    private bool isTutorHarvestComplete;
    private bool isHarvestMode;

    [SerializeField]
    private GameObject background;

    [SerializeField]
    private GameObject scissors;

    [SerializeField]
    private GameObject scissorsAnim;

    private Vector3 posMouse;
    private Vector2 ruler;
    private static ScissorsController _instance;
    private static System.Action pendingAction;

    /// <summary>
    /// Looked up in the scene on first access and cached; it stays null if no ScissorsController
    /// exists.
    /// </summary>
    public static ScissorsController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ScissorsController)) as ScissorsController;
            }

            return _instance;
        }
    }

    private bool isInteractible = true;
    /// <summary>
    /// World position where the hidden animation object waits between drags.
    /// </summary>
    readonly Vector3 scissorsAnimDefaultPos = new Vector3(-6.73f, -16.89f, 0f);

    void Awake()
    {
        // Starts with the scissors at full size and the animated copy shrunk to zero at its
        // default position.
        SetScissorsToDefaultState();
    }

    public void SetInteractPossibility(bool b)
    {
        // Tutorial steps 2_3, 3_1 and 3_2 are the only states where disabling input also ends
        // an active drag, restores the collider and saves.
        if((TutorialController.Instance.GetTutorProgressEnum() == TutorialProgressState.tutorialStep3_1) || (TutorialController.Instance.GetTutorProgressEnum() == TutorialProgressState.tutorialStep3_2) || (TutorialController.Instance.GetTutorProgressEnum() == TutorialProgressState.tutorialStep2_3)) 
        { 
            if (!(b))
                {
                InitiateEndScissorsMove();
                isHarvestMode = false;
                gameObject.GetComponent<BoxCollider2D>().enabled = true;
                ProgressController.Instance.SaveGame();
            }
        }
        isInteractible = b;
    }

    public bool GetDragState()
    {
        return isHarvestMode;
    }

    void SetScissorsToDefaultState()
    {
        transform.localScale = Vector3.one;
        scissorsAnim.transform.localScale = Vector3.zero;
        scissorsAnim.transform.position = scissorsAnimDefaultPos;
    }

    /// <summary>
    /// The animated copy appears at the touch and grows to 1.5 while the scissors shrink to zero
    /// and the background grows to 1.2, all over 0.25 s.
    /// </summary>
    void InitiateScissorsMove(Vector3 pos)
    {
        scissorsAnim.transform.position = pos;
        LeanTween.scale(scissorsAnim, Vector3.one * 1.5f, 0.25f);
        LeanTween.scale(background, Vector3.one * 1.2f, 0.25f);
        LeanTween.scale(gameObject, Vector3.zero, 0.25f).setOnComplete(() =>
        {
            SoundController.Instance.PlaySound(_define.ScissorsSelected);
        });
    }

    /// <summary>
    /// Reverse of InitiateScissorsMove; the copy returns to its default position only after it has
    /// shrunk to zero, so the move isn't visible.
    /// </summary>
    void InitiateEndScissorsMove()
    {
        LeanTween.scale(gameObject, Vector3.one, 0.25f);
        LeanTween.scale(background, Vector3.one, 0.25f);
        LeanTween.scale(scissorsAnim, Vector3.zero, 0.25f).setOnComplete(() =>
        {
            scissorsAnim.transform.position = scissorsAnimDefaultPos;
        });
    }

    void Update()
    {
        if (isInteractible)
        {
            posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // z is forced to 10 for both the raycasts and the animated copy's position.
            posMouse.z = 10f;

            // Only the first touch is read, and no input is taken while any popup is open, except
            // the end of a drag.
            if (Input.touchCount > 0 && (!GridController.Instance.isAnyPopupShowed || Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    var hit = Physics2D.Raycast(posMouse, Vector3.forward);
                    if (hit.collider != null && hit.collider.CompareTag("scissors"))
                    {
                        isHarvestMode = true;
                        InitiateScissorsMove(posMouse);
                        // Turned off for the drag so the scissors' own collider isn't what the
                        // per-move raycasts hit.
                        gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }

                if (Input.GetTouch(0).phase == TouchPhase.Moved && isHarvestMode)
                {
                    var d = Input.GetTouch(0).deltaPosition;
                    // Movement is summed until it passes 10 pixels before the blade turns, e.g.
                    // moves of (4, 0) then (7, 0) give 11 and a rotation of -90 degrees; ruler
                    // then restarts at zero.
                    ruler += d;
                    if (ruler.magnitude > 10)
                    {
                        var a = Mathf.Atan2(ruler.y, ruler.x);
                        // Rad2Deg converts radians to degrees, and the -90 points the blade along
                        // the drag, e.g. a straight-up drag (pi/2) gives 0 degrees.
                        scissorsAnim.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Rad2Deg * a - 90);
                        ruler = Vector2.zero;
                    }

                    // The copy is drawn 1.3 units above the touch point.
                    scissorsAnim.transform.position = new Vector3(posMouse.x, posMouse.y + 1.3f, posMouse.z);
                    var hit = Physics2D.Raycast(posMouse, Vector3.forward);

                    if (hit.collider != null)
                    {
                        if (hit.collider.GetComponent<Cell>() != null)
                        {
                            var cell = hit.collider.GetComponent<Cell>();
                            if (cell.GetObj() != null)
                            {
                                var flower = (Flower)cell.GetObj();
                                // Only cells whose flower holds at least one crop are harvested,
                                // so dragging over an empty flower does nothing.
                                if (flower.GetCount() > 0)
                                {
                                    // The first cut while the tutorial is at or before step 2_2
                                    // advances it once: more than one crop skips step 2_3, exactly
                                    // one finishes step 2_2.
                                    if (TutorialController.Instance.GetTutorProgressEnum() <= TutorialProgressState.tutorialStep2_2 && !isTutorHarvestComplete)
                                    {
                                        isTutorHarvestComplete = true;
                                        if (flower.GetCount() > 1)
                                        {
                                            TutorialController.Instance.SkipStep_2_3();
                                        }
                                        else
                                        {
                                            TutorialController.Instance.FinishStep_2_2();
                                        }
                                    }
                                    SoundController.Instance.PlaySound(_define.FlowersCut);
                                    // The running cut total is kept in PlayerPrefs and saved right
                                    // away, then sent as the analytics value.
                                    ResourceLoader.SummaryCutted++;
                                    PlayerPrefs.SetInt(_define.SuccesfulCut, ResourceLoader.SummaryCutted);
                                    PlayerPrefs.Save();
                                    Amplitude.Instance.logEvent(_define.FlowerUpgradeData, new System.Collections.Generic.Dictionary<string, object>
                                    {
                                        { _define.FlowerID, ResourceLoader.SummaryCutted} 
                                    });
                                    GridController.Instance.HarvestCrops(cell, flower);
                                }
                            }
                        }
                    }

                }


                // Ending the drag restores the collider so the scissors can be touched again, and
                // saves the harvests made during it.
                if ((Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) && isHarvestMode)
                {
                    InitiateEndScissorsMove();
                    isHarvestMode = false;
                    gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    ProgressController.Instance.SaveGame();
                }
            }
        }
    }
}
