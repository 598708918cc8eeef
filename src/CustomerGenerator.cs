/*
 * Builds a random customer order from the flowers the player has unlocked. The first order made
 * while the tutorial condition holds asks for 2 of each flower and uses portrait 0. Other orders
 * ask for random amounts and a portrait that differs from the previous one. The reward is a tenth
 * of each flower's shop cost times its amount.
 */
using System.Linq;
using UnityEngine;

public static class CustomerGenerator
{
    /// <summary>
    /// Remembers the last portrait index, so two customers in a row do not get the same portrait.
    /// </summary>
    private static int previousCustomerSpriteIdx = 0;

    public static Customer GenerateCustomer()
    {
        var reward = 0;
        var order = new System.Collections.Generic.Dictionary<string, int>();
        var usedFlowerList = ResourceLoader.FlowersDB.Where(x=>x.OpenLevel<=ResourceLoader.Player.Level).ToList();
        int flowerQuantity;
        if (usedFlowerList.Count >= 3)
        {
            // Integer Random.Range excludes the top value: 1 to 3 flower types when at least three
            // are unlocked, otherwise up to the number unlocked.
            flowerQuantity = Random.Range(1, 4);
        }else
        {
            flowerQuantity = Random.Range(1, usedFlowerList.Count + 1);
        }

        int openTutorCells = 0;
        int tutorProgress = (int) TutorialController.Instance.GetTutorProgressEnum();
        for (var j = 0; j < flowerQuantity; j++)
        {
            tutorProgress = (int) TutorialController.Instance.GetTutorProgressEnum();
            int randomFlowerIndex = UnityEngine.Random.Range(0, usedFlowerList.Count);

            string flowerType = usedFlowerList[randomFlowerIndex].Type;
            int amount;
            if (tutorProgress >= openTutorCells && !isTutorItemGenerated)
            {
                amount = 2;
            }
            else
            {
                // Amount ranges from 2 to Level*10-1; at level 2, for example, this gives 2 to 19.
                amount = UnityEngine.Random.Range(2, ResourceLoader.Player.Level * 10);
            }

            order.Add(flowerType, amount);
            // Each chosen flower is removed from the candidates, so no type is drawn twice and
            // order.Add never meets a duplicate key.
            usedFlowerList.RemoveAt(randomFlowerIndex);
        }

        foreach (var o in order)
        {
            // Each flower's share is cut to an integer on its own. For example, a cost of 25 and
            // an amount of 3 give 2.5*3 = 7.5, which adds 7.
            reward += (int) (ResourceLoader.FlowerShopCost[o.Key] / 10f * o.Value);
        }

        int customerSpriteIdx = 0;
        if (tutorProgress >= openTutorCells && !isTutorItemGenerated)
        {
            
            // Setting the flag here, after the loop, means every flower in that first order got
            // amount 2, and later orders use random amounts.
            isTutorItemGenerated = true;
        }
        else
        {
            customerSpriteIdx = UnityEngine.Random.Range(0, ResourceLoader.Customer.Count);

            // A repeat moves to the next index, or back one at the last index. With 4 portraits
            // and a previous index of 3, a roll of 3 becomes 2.
            if (customerSpriteIdx == previousCustomerSpriteIdx)
            {
                if (customerSpriteIdx < ResourceLoader.Customer.Count - 1)
                {
                    customerSpriteIdx++;
                }
                else
                {
                    customerSpriteIdx--;
                }
            }

            previousCustomerSpriteIdx = customerSpriteIdx;
        }
        
        var sprite = ResourceLoader.Customer[customerSpriteIdx];


        return new Customer(reward, order, sprite, false);
    }

    /// <summary>
    /// Static, so the fixed tutorial order is made once per run of the program.
    /// </summary>
    private static bool isTutorItemGenerated = false;
   
}
