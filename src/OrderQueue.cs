/*
 * Manages a row of twelve customers and their orders. Init fills the list and slides the view in
 * from an offset. CheckForReady compares each order with ResourceLoader.SupplyCounts, marks order
 * elements and customers as ready, and hands this queue to each ready customer's view.
 * CompleteOrder deducts the supplies, pays coins and experience, and plays particle, flying-leaf
 * and fade animations. After the fade it removes the customer and adds a new one, so the count
 * stays constant.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

public class OrderQueue : MonoBehaviour
{

    [SerializeField] private GameObject customerSplashParticles = null;
    [SerializeField] private Material leafs=null;
    [SerializeField] private Material[] splashParticles=null;

    [SerializeField] private GameObject flyingLeaf = null;
    [SerializeField] private UIViewController uiviewcontroller = null;
    [SerializeField] private GameObject customerPrefab = null;
    [SerializeField] private RectTransform view = null;

    private List<Customer> customers = new List<Customer>();

    private int maxCustomer;
    private Vector3 completedCustomerPosition;
    bool isTutorOrderCompleteNeed = true;
    bool isNeedToSetCustomer = true;

    /// <summary>
    /// Horizontal offset that the slide-in animation starts from.
    /// </summary>
    const float paddingShift = 3000f;

    public void Init()
    {
        // maxCustomer must be set here, before the width calculations below use it.
        maxCustomer = 12;

        // Adds only the missing customers, so calling Init again never grows the list past 12.
        if (customers.Count < maxCustomer)
        {
            int count = maxCustomer - customers.Count;
            for (int i = 0; i < count; i++)
            {
                AddCustomer();
            }
        }

        // The view starts shifted by 3000 with its width reduced by 3000 (12 × 255 = 3060, leaving
        // 60), then tweens to position 0 and width 3060.
        view.anchoredPosition = new Vector2(paddingShift, 205);
        view.sizeDelta = new Vector2(maxCustomer * 255 - paddingShift, 300);
        AnimStartState();
    }

    void AnimStartState()
    {
        // Both tweens run for 1.5 s with ease-out-back, so the view may briefly overshoot.
        LeanTween.value(view.gameObject, ChangeAnchoredPosPadding, paddingShift, 0f, 1.5f).setEaseOutBack();
        LeanTween.value(view.gameObject, ChangeSizeDeltaPadding, maxCustomer * 255 - paddingShift, maxCustomer * 255, 1.5f).setEaseOutBack();
    }

    void ChangeSizeDeltaPadding(float val)
    {
        view.sizeDelta = new Vector2(val, 300);
    }

    void ChangeAnchoredPosPadding(float val)
    {
        view.anchoredPosition = new Vector2(val, 205);
    }

    public void AddCustomer()
    {
        Customer c = CustomerGenerator.GenerateCustomer();
        customers.Add(c);
        GameObject customerGameObject = Instantiate(customerPrefab, view);
        
        // Only the first customer ever created is handed to the tutorial, because the flag is
        // never set back to true.
        if (isNeedToSetCustomer)
        {
            TutorialController.Instance.SetCustomerTutorGameObject(customerGameObject);

            isNeedToSetCustomer = false;
        }
        
        c.SetGameObject(customerGameObject);
        // A new customer starts as not ready; CheckForReady then recomputes readiness for every
        // customer.
        c.SetState(false);

        CheckForReady();
    }

    public void CompleteOrder(GameObject customer)
    {
        // The session order counter is persisted in PlayerPrefs on every completion.
        ResourceLoader.OrdersInSessonComplete++;
        PlayerPrefs.SetInt(_define.OrdersInSessonComplete, ResourceLoader.OrdersInSessonComplete);
        PlayerPrefs.Save();

        // The stored position is the destination for the flying leaves in Anim.
        completedCustomerPosition = customer.transform.position;

        // The customer is matched by GameObject reference.
        Customer c = (from x in customers where x.GetGameObject() == customer select x).FirstOrDefault();
        Dictionary<string, int> order = c.GetOrder();
        List<string> types = order.Keys.ToList();

        // Subtracts each required amount from the supply, for example stock 5 minus an order of 3
        // leaves 2. This runs before CheckForReady so the other customers are judged against the
        // reduced stock.
        for (int i = 0; i < types.Count; i++)
        {
            ResourceLoader.SupplyCounts[types[i]] -= order[types[i]];
        }

        CheckForReady();
        
        // Each completed order gives its reward in coins and exactly one point of experience.
        ResourceLoader.Player.Coins += c.GetReward();
        ResourceLoader.Player.Exp++;

        uiviewcontroller.UpdatePlayerLevelProgress();
        uiviewcontroller.UpdateCoinsNum();

        AnimateOrderComplete(order, customer, c);
    }

    /// <summary>
    /// For each flower type in the order, three leaves fly at 0.1 s, 0.2 s and 0.3 s through nested
    /// delayed calls.
    /// </summary>
    void AnimateOrderComplete(Dictionary<string, int> order, GameObject customer, Customer c)
    {
        AnimCustomerDisappear(customer, order, c);

        foreach (KeyValuePair<string, int> pair in order)
        {
            string type = pair.Key;
            LeanTween.delayedCall(0.1f, () =>
            {
                Anim(type);
                LeanTween.delayedCall(0.1f, () =>
                {
                    Anim(type);
                    LeanTween.delayedCall(0.1f, () =>
                    {
                        Anim(type);
                    });
                });
            });
        }
    }

    /// <summary>
    /// The number of distinct types in the order, one to three, decides how the splash particles
    /// are built; any other count creates no particles.
    /// </summary>
    void AnimCustomerDisappear(GameObject customer, Dictionary<string, int> order, Customer c)
    {
        List<Sprite> sprites = new List<Sprite>();

        foreach (string str in order.Keys)
        {
            sprites.Add(ResourceLoader.WarehouseIcons[str]);
        }

        Vector3 customerPosition = customer.transform.position;
        // The splash spawns 0.7 units below the customer.
        customerPosition.y += -0.7f;


        List<GameObject> splashParticleList = new List<GameObject>();
        
        switch (sprites.Count)
        {
            // With one type, every splash material gets the same icon, and the last particle uses
            // the leaf material at 0.6 scale instead.
            case 1:
                foreach (var material in splashParticles)
                {
                    material.mainTexture = sprites[0].texture;
                    GameObject currentParticle = Instantiate(customerSplashParticles, customerPosition, Quaternion.identity);
                    currentParticle.GetComponent<ParticleSystemRenderer>().material = material;
                    splashParticleList.Add(currentParticle);
                }

                splashParticleList.Last().GetComponent<ParticleSystemRenderer>().material = leafs;
                splashParticleList.Last().transform.localScale = Vector3.one * 0.6f;
                break;
            // With two types, there is one particle per icon, the second at 0.8 scale, plus a leaf
            // particle at 0.55 scale.
            case 2:
                splashParticles[0].mainTexture = sprites[0].texture;
                GameObject customerParticle = Instantiate(customerSplashParticles, customerPosition, Quaternion.identity);
                customerParticle.GetComponent<ParticleSystemRenderer>().material = splashParticles[0];
 
                splashParticles[1].mainTexture = sprites[1].texture;
                customerParticle = Instantiate(customerSplashParticles, customerPosition, Quaternion.identity);
                customerParticle.GetComponent<ParticleSystemRenderer>().material = splashParticles[1];
                customerParticle.transform.localScale = Vector3.one * 0.8f;
                
                customerParticle = Instantiate(customerSplashParticles, customerPosition, Quaternion.identity);
                customerParticle.GetComponent<ParticleSystemRenderer>().material = leafs;
                customerParticle.transform.localScale = Vector3.one * 0.55f;

                break;
            case 3:
                // With three types, material i gets icon i, so sprites must have at least as many
                // entries as splashParticles.
                for (int i = 0; i < splashParticles.Length; i++)
                {
                    splashParticles[i].mainTexture = sprites[i].texture;
                    GameObject currentParticle = Instantiate(customerSplashParticles, customerPosition, Quaternion.identity);
                    currentParticle.GetComponent<ParticleSystemRenderer>().material = splashParticles[i];
                    splashParticleList.Add(currentParticle);
                }
                // Range(0, 100) yields 0 to 99, and only 51 to 99 pass, so the last particle
                // becomes a leaf in 49 of 100 cases.
                int randomNumber = UnityEngine.Random.Range(0, 100);

                if (randomNumber > 50)
                {
                    splashParticleList.Last().GetComponent<ParticleSystemRenderer>().material = leafs;
                    splashParticleList.Last().transform.localScale = Vector3.one * 0.6f;
                }
                break;
        }

        CanvasGroup cg = customer.GetComponent<CustomerView>().GetCanvasGroup();

        // After 0.5 s the customer fades out over 1.5 s and is then removed, about 2 s after
        // completion.
        LeanTween.delayedCall(0.5f, () =>
        {
            LeanTween.alphaCanvas(cg, 0f, 1.5f).setOnComplete(() =>
            {
                customerDisappearing(customer, c);
            });
        });

    }

    void customerDisappearing(GameObject customer, Customer c)
    {
        RemoveCustomer(c);
    }

    /// <summary>
    /// Spawns a leaf within ±1 unit of the supply button and moves it to the completed customer
    /// over 0.4 s, then destroys it.
    /// </summary>
    void Anim(string flowerType)
    {
        Vector3 btnPos = UIViewController.Instance.GetSupplyButtonPosition();
        float x = UnityEngine.Random.Range(-1f, 1f);
        float y = UnityEngine.Random.Range(-1f, 1f);

        GameObject go = Instantiate(flyingLeaf, new Vector3(btnPos.x + x, btnPos.y + y, btnPos.z), Quaternion.identity);

        go.GetComponent<SpriteRenderer>().sprite = ResourceLoader.FlyingLeafes[flowerType];
        // completedCustomerPosition is read when the leaf spawns, so a second completion within
        // 0.3 s redirects the remaining leaves of the first.
        LeanTween.move(go, completedCustomerPosition, 0.4f).setOnComplete(() =>
        {
            Destroy(go);
        });
    }

    /// <summary>
    /// A replacement customer is added at once, keeping the queue at maxCustomer entries.
    /// </summary>
    void RemoveCustomer(Customer customer)
    {
        Destroy(customer.GetGameObject());
        customers.Remove(customer);

        AddCustomer();
    }

    /// <summary>
    /// Order element j is paired with the j-th key of the order dictionary, so the layout needs at
    /// least as many elements as the order has types.
    /// </summary>
    public void CheckForReady()
    {
        for (int i = 0; i < customers.Count; i++)
        {
            OrderElement[] orderElements = customers[i].GetCustomerView().GetActiveOrderLayout().GetOrderElements();
            Dictionary<string, int> order = customers[i].GetOrder();
            List<string> types = order.Keys.ToList();

            int counter = 0;
            for (int j = 0; j < types.Count; j++)
            {
                int amount = order[types[j]];
                string type = types[j];

                // A type counts as satisfied when stock meets or exceeds the need, for example 3
                // in stock for 3 required.
                if (ResourceLoader.SupplyCounts[type] >= amount)
                {
                    orderElements[j].SetOrderElementState(true);
                    counter++;
                }
                else
                {
                    orderElements[j].SetOrderElementState(false);
                }
            }

            // A customer is ready only when every type in the order is satisfied.
            customers[i].SetState(counter == types.Count);

            if (counter == types.Count)
            {
                var currentTutorProgress = TutorialController.Instance.GetTutorProgressEnum();
                var orderTutorialBorder = TutorialProgressState.tutorialStep3_1;

                // Tutorial step 3_1 starts at most once per OrderQueue: on the first ready order
                // while progress is at or below that step.
                if (currentTutorProgress <= orderTutorialBorder && isTutorOrderCompleteNeed)
                {
                    isTutorOrderCompleteNeed = false;
                    TutorialController.Instance.StartStep_3_1();
                }
                
                // This runs on every check while the order stays ready, not only the first time.
                customers[i].GetCustomerView().SetOrderQueueForOrderComplete(this);
            }
        }
    }
}
