/*
 * Pans the main camera sideways when a finger drags across the field, and scrolls two background
 * textures at different rates to give a parallax look. Each LateUpdate, if panning is allowed and
 * neither ScissorsController nor GestureController reports a drag, a moving touch disables both
 * controllers. It then raycasts the touch point and, when it hits a field-tagged collider, shifts
 * the camera against the finger. The camera's x is held within ±15.36 after each move and on
 * release, and release turns both controllers back on. A drag already reported by either
 * controller blocks panning.
 */
using UnityEngine;

public class FieldMovementController : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer backView;
    [SerializeField]
    private MeshRenderer frontView;

    [SerializeField]
    private ScissorsController scissorsController;
    [SerializeField]
    private GestureController gestureController;
    private Vector3 posMouse;

    private bool isPossibleToMove = true;

    private void Start()
    {
        // Both quads share the BG layer, and frontView's higher sorting order draws it over
        // backView.
        backView.sortingLayerName = "BG";
        backView.sortingOrder = 1;
        frontView.sortingLayerName = "BG";
        frontView.sortingOrder = 2;
        
    }

    /// <summary>
    /// While this is false, LateUpdate skips everything, including the release branch that
    /// re-enables the two controllers.
    /// </summary>
    public void SetMovePossibility(bool b)
    {
        isPossibleToMove = b;
    }

    void LateUpdate()
    {
        if (isPossibleToMove)
        {
            // Input.mousePosition supplies the touch point, and z is forced to 10 before the
            // raycast.
            posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            posMouse.z = 10;

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved && !scissorsController.GetDragState() && !gestureController.GetDragState())
                {
                    // Disabling both controllers as soon as a pan starts stops their Update, so
                    // the pan cannot turn into a flower or scissors drag partway through.
                    gestureController.enabled = false;
                    scissorsController.enabled = false;
                    var hits = Physics2D.RaycastAll(posMouse, Vector3.forward);
                    // With two or more hits, only hits[1] decides whether to pan. hits[0] is
                    // checked only when there is a single hit or hits[1] has no collider.
                    if (hits.Length > 1 && hits[1].collider != null)
                    {
                        if (hits[1].collider.gameObject.CompareTag(_define.FieldTag))
                        {
                            Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                            // The camera moves opposite the finger by half of deltaX times
                            // deltaTime: a 40-pixel move at 0.02 s per frame pans 0.4 units.
                            Camera.main.transform.Translate(-touchDeltaPosition.x * Time.deltaTime/2, 0, 0);
                            // The parallax offset is refreshed on every horizontal finger move.
                            if (touchDeltaPosition.x != 0)
                            {
                                ParallaxEffect();
                            }
                        }
                    } else if (hits.Length > 0 && hits[0].collider != null && hits[0].collider.gameObject.CompareTag(_define.FieldTag))
                    {
                        Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                        Camera.main.transform.Translate(-touchDeltaPosition.x * Time.deltaTime / 2, 0, 0);
                        if (touchDeltaPosition.x != 0)
                        {
                            ParallaxEffect();
                        }
                    }
                    // The clamp also resets y to 0 and z to -10, then refreshes the texture offset
                    // for the clamped position.
                    if(Camera.main.transform.position.x > 15.36f)
                    {
                        Camera.main.transform.position = new Vector3(15.36f, 0, -10);
                        ParallaxEffect();
                    }
                    if (Camera.main.transform.position.x < -15.36f)
                    {
                        Camera.main.transform.position = new Vector3(-15.36f, 0, -10);
                        ParallaxEffect();
                    }
                }
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    if (!scissorsController.GetDragState() && !gestureController.GetDragState())
                    {
                        // The controllers come back only if neither reports a drag at the moment
                        // of release.
                        gestureController.enabled = true;
                        scissorsController.enabled = true;
                        if (Camera.main.transform.position.x > 15.36f)
                        {
                            Camera.main.transform.position = new Vector3(15.36f, 0, -10);
                            ParallaxEffect();
                        }
                        if (Camera.main.transform.position.x < -15.36f)
                        {
                            Camera.main.transform.position = new Vector3(-15.36f, 0, -10);
                            ParallaxEffect();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Offsets are the camera x divided by the visible width times 1000. For aspect 2 and size 5
    /// the width is 20, so at x 15.36 the back gets 0.01728 and the front 0.010368. The back
    /// texture shifts 22.5/13.5 times as far as the front.
    /// </summary>
    private void ParallaxEffect()
    {
        float orvW = Camera.main.aspect *Camera.main.orthographicSize * 2 * 1000;
        Vector2 offsetBG = new Vector2((Camera.main.transform.position.x / orvW )*22.5f, 0);
        Vector2 offsetBGF = new Vector2((Camera.main.transform.position.x / orvW )*13.5f, 0);
        backView.material.mainTextureOffset = offsetBG;
        frontView.material.mainTextureOffset = offsetBGF;
    }
}
