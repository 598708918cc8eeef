/*
 * Shows a flower's look on a set of stage objects, one per level at index level - 1, and drives
 * their Animators. DrawStage hides every stage, fills the chosen stage's SpriteRenderers from
 * ResourceLoader by matching child names, and shows that stage. The other methods tint, animate or
 * clear whichever stages are active.
 */
using System.Linq;
using UnityEngine;

public class FlowerDrawer : MonoBehaviour
{
    [SerializeField]
    private GameObject[] stages;
    public bool IsAnim = false;


    public void DrawStage(string type, int level)
    {
        foreach (GameObject go in stages) { go.SetActive(false); }
        
        // Children whose name contains "pot" take the PotsTles sprite whose texture name equals
        // the child's name; the others take the ObjectsSprites[type] sprite with the same name.
        // First throws when nothing matches.
        foreach (Transform child in stages[level-1].transform)
        {
            // child is your child transform
            
            if (child.name.Contains("pot"))
            {
                child.GetComponent<SpriteRenderer>().sprite = ResourceLoader.PotsTles.Where(x => x.texture.name == child.name).First();
            } else { 
            child.GetComponent<SpriteRenderer>().sprite = ResourceLoader.ObjectsSprites[type].Where(x => x.name == child.name).First();
            }
        }
        stages[level - 1].SetActive(true);
        
    }

    public void StartAnim()
    {
        
        // Stage 0 plays "wave", and stage i plays "wave" + (i + 1), so index 2 plays "wave3".
        for (int i = 0; i < stages.Length; i++)
        {
            if (stages[i].activeSelf) {
                if (i > 0) {
                    stages[i].GetComponent<Animator>().Play("wave" + (i + 1));
                } else 
                {
                    stages[i].GetComponent<Animator>().Play("wave");
                }
            }
        }
    }


    public void SetColor(Color color, int level)
    {
        foreach (Transform child in stages[level - 1].transform)
        {
            child.GetComponent<SpriteRenderer>().color = color;
        }
    }

    /// <summary>
    /// Walks every stage, not just the active one, and writes the color only where it differs.
    /// </summary>
    public void SetUnColor(Color color)
    {
        for (int i = 0; i < stages.Length; i++)
        {
            foreach (Transform child in stages[i].transform)
            {
                if(child.GetComponent<SpriteRenderer>().color != color) { child.GetComponent<SpriteRenderer>().color = color; }
            }
        }
    }

    public void StopAnim()
    {
        for (int i = 0; i < stages.Length; i++)
        {
            if (stages[i].activeSelf)
            {
                // Stages at index 1 and 2 use "stop2"; all others use "stop".
                if (i == 1 || i == 2)
                {
                    stages[i].GetComponent<Animator>().Play("stop2");
                 } else
                {
                    stages[i].GetComponent<Animator>().Play("stop");
                }
            }
        }
    }

    /// <summary>
    /// Used on the dragged preview at release: it clears the sprites of active stages and hides
    /// them.
    /// </summary>
    internal void NullContent()
    {
        for (int i = 0; i < stages.Length; i++)
        {
            if (stages[i].activeSelf)
            {
                foreach (Transform child in stages[i].transform)
                {
                    child.GetComponent<SpriteRenderer>().sprite = null;
                }
                stages[i].SetActive(false);
            }
        }
    }

   
}
