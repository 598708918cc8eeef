/*
 * Represents one grid cell: its coordinates, purchase price, ownership state and the object placed
 * on it. SetState switches which tile visual is shown. SetObject hands the placed object to a
 * FlowerDrawer, which draws a flower's growth stage and its ready animation. Price labels, harvest
 * effects and darkening are also driven from here, using ResourceLoader data and the player's coin
 * count.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Cell : MonoBehaviour
{
    [SerializeField]
    private TextMesh readyToBuyText;

    [SerializeField]
    private TextMesh tappedToBuyText;

    /// <summary>
    /// Shown on both price labels; BuyingCellController compares it with the player's coins when a
    /// purchase is attempted.
    /// </summary>
    private int price;
    [SerializeField]
    private GameObject flyingLeaf;

    [SerializeField]
    private int x;

    [SerializeField]
    private int y;

    [SerializeField]
    private GameObject openedTile;

    [SerializeField]
    private SpriteRenderer openTileSprite;

    [SerializeField]
    private GameObject closedTile;

    [SerializeField]
    private GameObject readyToBuyTile;

    [SerializeField]
    private GameObject tappedToBuyTile;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private FlowerDrawer drawer;

    private CellState state;

    private BaseObject obj;

    /// <summary>
    /// Price text colours for the tapped state: red when the player cannot afford the cell, orange
    /// when they can.
    /// </summary>
    private readonly Color noMoneyColor = new Color(0.9137255f, 0.06760564f, 0.1764706f);

    private readonly Color haveMoneyColor = new Color(0.8745098f, 0.47843137f, 0f);

    private bool isNeedHarvestTutor = true;

    public BoxCollider2D GetCollider()
    {
        return GetComponent<BoxCollider2D>();
    }

    public void SetCellPrice(int price)
    {
        this.price = price;
        DrawPrice();
    }

    public TextMesh GetTappedToBuyText()
    {
        return tappedToBuyText;
    }

    public TextMesh GetReadyToBuyText()
    {
        return readyToBuyText;
    }

    /// <summary>
    /// Darkens the flower with a fixed grey; the level is passed to the drawer along with the
    /// colour.
    /// </summary>
    public void DarkenCell(int level){
        drawer.SetColor(new Color(0.30980393f, 0.30980393f, 0.30980393f), level);
    }

    public void UnDarkenCell(){
        drawer.SetUnColor(Color.white);
    }

    private void DrawPrice()
    {
        // The tapped label sorts at 10, above the ready label at 9, so it draws on top if both are
        // visible.
        readyToBuyText.GetComponent<MeshRenderer>().sortingLayerName = "Game";
        readyToBuyText.GetComponent<MeshRenderer>().sortingOrder = 9;

        tappedToBuyText.GetComponent<MeshRenderer>().sortingLayerName = "Game";
        tappedToBuyText.GetComponent<MeshRenderer>().sortingOrder = 10;
        readyToBuyText.text = price.ToString();
        tappedToBuyText.text = price.ToString();
        
    }

    public int GetCellPrice()
    {
        return price;
    }

    public void SetXY(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int GetX()
    {
        return x;
    }

    public int GetY()
    {
        return y;
    }

    public void SetObject(BaseObject obj)
    {
        // The animation flag is reset before anything else, so a newly set object can start its
        // ready animation even if the previous one was animating.
        drawer.IsAnim = false;
        this.obj = obj;
        if (obj == null)
        {
            // With no object the drawer's content is cleared and nothing else is drawn.
            drawer.NullContent();
            return;
        }

        if (obj.Type() == ObjType.flower)
        {
            Flower flower = (Flower)obj;
            int lvl = flower.GetSO().Level;
            string type = flower.GetSO().Type;

            // The stage is chosen by the flower's type and level from its FlowerSO; a flower with
            // a count above zero also starts its ready animation straight away.
            drawer.DrawStage(type, lvl);
            if (flower.GetCount() > 0)
            {
                LaunchFlowerAnim();
            }

        }
    }

    public void CheckTimerResult()
    {
        LaunchFlowerAnim();
    }
    /// <summary>
    /// The IsAnim guard makes repeated calls start the animation and play the ready sound only once
    /// until StopFlowerAnimation clears it.
    /// </summary>
    public void LaunchFlowerAnim()
    {
        
        if (!drawer.IsAnim)
        {
            drawer.IsAnim = true;
            drawer.StartAnim();
            SoundController.Instance.PlaySound(_define.FlowersReady);
        }
    }

    /// <summary>
    /// Requires the placed object to be a Flower, because its type selects the flying leaf sprite.
    /// The leaf flies to the supply button in 0.3 s, then the warehouse sound plays and the leaf is
    /// destroyed.
    /// </summary>
    public  void HarvestAnimation()
    {

        string flowerType = ((Flower)obj).GetSO().Type;
        GameObject go = Instantiate(flyingLeaf, transform.position, Quaternion.identity);
        go.GetComponent<SpriteRenderer>().sprite = ResourceLoader.FlyingLeafes[flowerType];
        LeanTween.move(go, UIViewController.Instance.GetSupplyButtonPosition(), 0.3f).setOnComplete(() =>
        {
        SoundController.Instance.PlaySound(_define.FlowersWarehouse);
            Destroy(go);
        });
    }

    public void StopFlowerAnimation()
    {
        if (drawer.IsAnim)
        {
            drawer.IsAnim = false;
            drawer.StopAnim();
        }
    }

    public BaseObject GetObj()
    {
        return obj;
    }

    public void NullObj()
    {
        obj=null;
        
    }

    public CellState GetState()
    {
        return state;
    }

    public void SetState(CellState state)
    {
        this.state = state;
        DrawState(this.state);
    }

    private void DrawState(CellState state)
    {
        // All four tile objects are hidden first, so exactly one of them is shown for any of the
        // four handled states.
        openedTile.SetActive(false);
        closedTile.SetActive(false);
        readyToBuyTile.SetActive(false);
        tappedToBuyTile.SetActive(false);

        switch (state)
        {
            case CellState.closed:
                closedTile.SetActive(true);
                break;
            case CellState.readytobuy:
                readyToBuyTile.SetActive(true);
                break;
            case CellState.tappedtobuy:
                tappedToBuyTile.SetActive(true);
                // Affordability is checked only when the state is set, so the colour does not
                // follow later coin changes until SetState runs again.
                if(price > ResourceLoader.Player.Coins)
                {
                    tappedToBuyText.color = noMoneyColor;
                }
                else
                {
                    tappedToBuyText.color = haveMoneyColor;
                }
                break;
            case CellState.open:
                // Integer Random.Range excludes the upper bound, so any of the loaded open tiles
                // can be picked. A new tile is picked each time a cell is set to open.
                int index = UnityEngine.Random.Range(0, ResourceLoader.OpenTiles.Count);
                openTileSprite.sprite = ResourceLoader.OpenTiles[index];
                openedTile.SetActive(true);
                break;
        }
    }
}
