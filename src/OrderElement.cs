/*
 * Shows one item of a customer's order: a flower icon with its required amount, or a ready marker
 * once the supply covers it.
 */
using UnityEngine;
using UnityEngine.UI;


public class OrderElement : MonoBehaviour
{
    [SerializeField] private GameObject readyState = null;
    [SerializeField] private GameObject necessaryAmount = null;
    [SerializeField] private GameObject flowerIcon = null;

    /// <summary>
    /// Passing true shows the ready marker and hides the amount; passing false does the reverse.
    /// </summary>
    public void SetOrderElementState(bool b)
    {
        necessaryAmount.SetActive(!b);
        readyState.SetActive(b);
    }

    public void SetOrderData(Sprite sprite, string amount)
    {
        flowerIcon.GetComponent<Image>().sprite = sprite;
        necessaryAmount.GetComponent<Text>().text = amount;

    }
}
