/*
 * Holds the order element slots of one order layout and shows or hides the layout by toggling its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;


public class OrderLayout : MonoBehaviour
{
    [SerializeField] private OrderElement[] orderElements = null;

    public void SetLayoutState(bool b)
    {
        this.gameObject.SetActive(b);
    }

    public OrderElement[] GetOrderElements()
    {
        return orderElements;
    }
}
