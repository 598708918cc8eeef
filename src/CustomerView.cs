/*
 * Displays one customer: portrait, reward and the list of ordered flowers, and handles taps on its
 * button. SetOrderAtLayout picks the layout that matches the number of flowers ordered, and
 * SetState switches between the pending and ready looks. Tapping a ready order disables the view,
 * hands it to OrderQueue and plays a chain of coin sounds. Tapping a pending order toggles between
 * the order and the reward, and the reward hides itself after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomerView : MonoBehaviour
{
    [SerializeField] private GameObject rewardLayout;

    [SerializeField] private Text rewardAmount;

    [SerializeField] private Image orderBackground;

    [SerializeField] private Sprite readyBackground;

    [SerializeField] private Sprite commonBackground;

    [SerializeField] private Image customerImage;

    /// <summary>
    /// Indexed by order size minus one, so it must hold a layout for each possible number of
    /// flowers in an order.
    /// </summary>
    [SerializeField] private List<OrderLayout> orderLayouts;
    private OrderLayout activeOrderLayout;

    [SerializeField] private Button stateButton;

    /// <summary>
    /// Must be set through SetOrderQueueForOrderComplete before a completed order is tapped.
    /// </summary>
    private OrderQueue orderQueue;

    private readonly Color notCompleteOrderColor = new Color(0.6117647f, 0.25882354f, 0f);
    private readonly Color completeOrderColor = Color.white;
    private bool isComplete;

    private CanvasGroup canvasGroup;

    private Coroutine rewardCountDown;

    public void SetButtonListener()
    {
        stateButton.onClick.AddListener(() =>
        {
            if (isComplete)
            {
                // A new CanvasGroup stops further taps and raycasts on this customer while
                // OrderQueue takes it away.
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.alpha = 1;
                canvasGroup.ignoreParentGroups = false;
                rewardLayout.SetActive(false);
                orderBackground.gameObject.SetActive(false);
                orderQueue.CompleteOrder(this.gameObject);
                stateButton.enabled = false;
                SoundController.Instance.PlaySound(_define.CoinReceived);
                
                // The three chained delayed calls play the remaining coin sounds about 0.1 s apart
                // after the first one.
                LeanTween.delayedCall(0.1f, () =>
                {
                    SoundController.Instance.PlaySound(_define.CoinReceived_1);
                }).setOnComplete(() =>
                {
                    LeanTween.delayedCall(0.1f, () =>
                    {
                        SoundController.Instance.PlaySound(_define.CoinReceived_2);
                    }).setOnComplete(() =>
                    {
                        LeanTween.delayedCall(0.1f, () =>
                        {
                            SoundController.Instance.PlaySound(_define.CoinReceived_3);
                        });
                    });
                });

            }
            else
            {
                // The reward and order layouts are shown alternately, so one is visible at a time.
                rewardLayout.SetActive(!rewardLayout.activeSelf);
                activeOrderLayout.SetLayoutState(!rewardLayout.activeSelf);
                if (rewardLayout.activeSelf)
                {
                    // The handle is kept so that tapping again before the countdown ends can stop
                    // it.
                    rewardCountDown = StartCoroutine(CountDownRewardView(5));
                }
                else if (rewardCountDown != null)
                {
                    StopCoroutine(rewardCountDown);
                    rewardCountDown = null;
                }
            }
        });
    }
    
    /// <summary>
    /// Counts down whole seconds. With time 5 it waits five one-second steps, then hides the reward
    /// and shows the order again.
    /// </summary>
    IEnumerator CountDownRewardView (float time)
    {
        while(true)
        {
            if (time <= 0)
            {
                rewardLayout.SetActive(false);
                activeOrderLayout.SetLayoutState(true);
                break;
            }
            yield return new WaitForSeconds(1);
            time--;
        }
            
    }

    public CanvasGroup GetCanvasGroup()
    {
        return canvasGroup;
    }

    public void SetCanvasGroup(CanvasGroup cg)
    {
        canvasGroup = cg;
    }

    public GameObject GetRewardLayout()
    {
        return rewardLayout;
    }

    public GameObject GetOrderBackGround()
    {
        return orderBackground.gameObject;
    }

    public void CompleteOrder()
    {
        orderQueue.CompleteOrder(this.gameObject);
    }

    public void DisableButton()
    {
        stateButton.enabled = false;
    }

    public void SetOrderQueueForOrderComplete(OrderQueue queue)
    {
        orderQueue = queue;
    }
    public void SetSprite(Sprite sprite)
    {
        customerImage.sprite = sprite;
    }

    /// <summary>
    /// The stored flag decides what a tap does: a ready order completes, a pending one toggles the
    /// reward.
    /// </summary>
    public void SetState(bool b)
    {
        if (b)
        {
            orderBackground.sprite = readyBackground;
            rewardAmount.color = completeOrderColor;
            isComplete = true;
        }
        else
        {
            orderBackground.sprite = commonBackground;
            rewardAmount.color = notCompleteOrderColor;
            isComplete = false;
        }
    }

    public OrderLayout GetActiveOrderLayout()
    {
        return activeOrderLayout;
    }
    public void SetOrderAtLayout(Dictionary<string,int> order)
    {
        orderBackground.sprite = commonBackground;
        // An empty order leaves every layout untouched and activeOrderLayout unchanged.
        if (order.Count > 0)
        {
            // A two-flower order, for example, uses orderLayouts[1].
            orderLayouts[order.Count -1].SetLayoutState(true);
            activeOrderLayout = orderLayouts[order.Count - 1];

            var orderTypes = order.Keys.ToList();
            var orderElements = activeOrderLayout.GetOrderElements();
            for (var i = 0; i < order.Count; i++)
            {
                // Elements are filled in the dictionary's key order, each with the flower's leaf
                // sprite and its amount as text.
                orderElements[i].SetOrderData(ResourceLoader.FlyingLeafes[orderTypes[i]], order[orderTypes[i]].ToString());
            }
        }
        
    }

    internal void SetReward(int reward)
    {
        // The reward is shown with a plus sign; 7 becomes "+7".
        rewardAmount.text = "+" + reward.ToString();
    }
}
