/*
 * Holds one customer's order: a reward, a map from flower type to amount, a portrait sprite and a
 * completed flag. SetGameObject attaches the scene object and pushes all of this data to its
 * CustomerView. After that, SetState keeps the view's completed look in step with the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Customer
{
    private bool isCompleted = false;
    private GameObject go;
    private int reward;
    /// <summary>
    /// The constructor stores the caller's dictionary by reference, so later changes to that
    /// dictionary show up here.
    /// </summary>
    private Dictionary<string, int> order = new Dictionary<string, int>();


    private Sprite sprite;
    private CustomerView customerView;
    public Customer(int reward, Dictionary<string,int> order,Sprite sprite, bool isCompleted)
    {
        this.reward = reward;
        this.order = order;
        this.sprite = sprite;
        this.isCompleted = isCompleted;
    }

    public void SetViewController(CustomerView cView)
    {
        this.customerView = cView;
    }

    public CustomerView GetCustomerView()
    {
        return customerView;
    }
    public int GetReward()
    {
        return reward;
        
    }

    /// <summary>
    /// Uses customerView, so a view must be attached through SetGameObject or SetViewController
    /// before this is called.
    /// </summary>
    public void SetState(bool b)
    {
        isCompleted = b;
        customerView.SetState(isCompleted);
    }
    public bool GetState()
    {
        return isCompleted;
    }

    public GameObject GetGameObject()
    {
        return go;
    }

    /// <summary>
    /// Each call adds another click listener to the view's button, so calling it twice on the same
    /// object doubles the click handling.
    /// </summary>
    public void SetGameObject(GameObject go)
    {
        this.go = go;
        customerView = go.GetComponent<CustomerView>();
        customerView.SetReward(reward);
        customerView.SetButtonListener();
        customerView.SetSprite(sprite);
        customerView.SetOrderAtLayout(this.order);
    }

    public Dictionary<string, int> GetOrder()
    {
        return order;
    }
}
