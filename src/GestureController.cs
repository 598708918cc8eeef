/*
 * Turns single-finger touches on grid cells into flower drags. When a touch begins it remembers
 * the cell and its flower. On the first move it has GridController darken non-matching cells,
 * copies the flower's look onto the pulled preview, pauses the flower's timer and empties the
 * cell; after that the preview follows the finger. On release it clears the preview, raycasts for
 * a drop cell and raises OnMix so handlers can place or merge the flower. A release with no drag
 * opens the flower info popup once the tutorial is complete.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public class GestureController : MonoBehaviour
{
    /// <summary>
    /// Ensures the darkening runs once per drag; it is reset after release.
    /// </summary>
    private bool isMergePossibilityCalculated = false;

    [SerializeField]
    private GameObject pulled;
    [SerializeField]
    private Dordevel.UI.GameScreen gameScreen;

    public System.EventArgs e = null;
    /// <summary>
    /// When OnMix is raised, originCell has already been emptied, and pulledObjectBackUp holds the
    /// flower that was removed from it.
    /// </summary>
    public delegate void MixHandler(Cell mixingCell, Cell originCell, int pullingCellLevel, string pullingCellType, BaseObject pulledObjectBackUp, EventArgs e); // делегат
    public event MixHandler OnMix;
    private Cell touchedCell;
    private Flower touchedFlower;
    public bool IsDragging = false;
    private Vector3 posMouse;
    /// <summary>
    /// While a drag lasts, this is the only reference to the flower taken off its cell.
    /// </summary>
    private BaseObject pulledObjectBackUp;
    private static GestureController _instance;

    /// <summary>
    /// ResetTutoHideState sets this back to true so the tutorial step can be hidden again.
    /// </summary>
    private bool isNeedToHideTutorStep = true;

    /// <summary>
    /// Where the preview is parked whenever no drag is running.
    /// </summary>
    private readonly Vector3 defaultPulledPosition = new Vector3(0, 16.9f, 0);

    public bool GetDragState()
    {
        return IsDragging;
    }
    public void ResetTutoHideState()
    {
        isNeedToHideTutorStep = true;
    }
    void Update()
    {
        posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        posMouse.z = 10;

        //обработка касания к ячейке+++++++++++++++++++++++++++++++++++++++++++++++++
        // While a popup is open only the end of a drag is taken, so the pulled flower is put back.
        if (Input.touchCount > 0 && (!GridController.Instance.isAnyPopupShowed || IsDragging && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)))
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)

            {

                // Only a hit carrying a Cell component is taken. Any object on that cell is cast
                // to Flower here, so a non-Flower object would throw.
                RaycastHit2D hit2D = Physics2D.Raycast(posMouse, Vector3.forward);
                if (hit2D.collider != null && hit2D.collider.GetComponent<Cell>() != null)
                {
                    touchedCell = hit2D.collider.GetComponent<Cell>();
                    if (touchedCell.GetObj() != null)
                    {
                        touchedFlower = (Flower)touchedCell.GetObj();
                    }
                }
            }




            //тянем цветок____________________________________________________________
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {

                // Moves that start on an empty cell or outside the grid do nothing, because
                // touchedFlower stays null.
                if (touchedFlower != null)
                {
                    var tutorProgress = TutorialController.Instance.GetTutorProgressEnum();
                    var tutorProgressTo = TutorialProgressState.tutorialStep4_3;
                    var tutorProgressFrom = TutorialProgressState.tutorialStep4_2;
                    // The 4_3 tutorial step is hidden once, when tutorial progress is exactly 4_3.
                    // Dragging is only allowed past step 4_2.
                    if (isNeedToHideTutorStep && tutorProgress <= tutorProgressTo && tutorProgress > tutorProgressFrom)
                    {
                        isNeedToHideTutorStep = false;
                        TutorialController.Instance.HideStep_4_3();
                    }


                    if (tutorProgress > tutorProgressFrom)
                    {
                        if (IsDragging == false)
                        {
                            if (isMergePossibilityCalculated == false)
                            {
                                isMergePossibilityCalculated = true;
                                // Runs while the cell still holds the flower, because
                                // CalculateMergePossibility reads it from the cell.
                                GridController.Instance.CalculateMergePossibility(touchedCell);
                            }


                            // The preview is drawn and placed on the cell before the cell is
                            // emptied; the flower's timer is set paused while it is carried.
                            pulled.GetComponent<FlowerDrawer>().DrawStage(touchedFlower.GetSO().Type, touchedFlower.GetSO().Level);
                            pulled.transform.position = touchedCell.transform.position;
                            pulledObjectBackUp = touchedCell.GetObj();
                            ((Flower)pulledObjectBackUp).GetTimer().SetPaused(true);
                            touchedCell.SetObject(null);
                            IsDragging = true;
                            SoundController.Instance.PlaySound(_define.PotSelected);
                        } else {
                            // After the first move, the preview tracks the finger 0.2 units below
                            // it.
                            pulled.transform.position = new Vector3(posMouse.x, posMouse.y - 0.2f, posMouse.z);
                        }

                    }
                }



            }

            //отпускаем цветок____________________________________________________________
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                if (IsDragging)
                {
                    // The preview is cleared and parked before OnMix runs, so handlers see it
                    // already reset.
                    pulled.GetComponent<FlowerDrawer>().NullContent();
                    pulled.transform.position = defaultPulledPosition;
                    IsDragging = false;

                    //если поймали ничего, то mixing заполняем mixing cell нулевым объектом
                    Cell mixing = null;

                    // A Canceled touch skips the raycast, so mixing stays null.
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        RaycastHit2D hit2D = Physics2D.Raycast(posMouse, Vector3.forward);
                        if (hit2D.collider != null && hit2D.collider.GetComponent<Cell>() != null)
                        {
                            mixing = hit2D.collider.GetComponent<Cell>();

                        }
                    }
                    // mixing is null when the drop missed every cell or the system canceled the
                    // touch, and handlers must accept that.
                    if (OnMix != null) { OnMix(mixing, touchedCell, touchedFlower.GetSO().Level, touchedFlower.GetSO().Type, pulledObjectBackUp, EventArgs.Empty); }

                    //Предыдущие параметры затемнений сбрасываем
                    GridController.Instance.UnDarkCells();
                    // Undarkening and this reset prepare the next drag to recalculate merge
                    // targets.
                    isMergePossibilityCalculated = false;
                }
                else if (touchedFlower != null && Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // A release with no drag on a flower opens its info popup, but only after the
                    // tutorial is complete.
                    if (TutorialController.Instance.isTutorComplete()) { gameScreen.ShowFlowerInfoPopup(touchedFlower); }
                }


                // Clearing both references makes the next touch start from scratch.
                touchedFlower = null;
                touchedCell = null;


            }
        }
    }

    /// <summary>
    /// Finds the scene's GestureController on first use and caches it; it returns null if none
    /// exists.
    /// </summary>
    public static GestureController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GestureController>();
            }
            return _instance;
        }
    }



}
