using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class gameHandler : MonoBehaviour
{
    #region numbers
    //count of players
    public int playerCount;
    #endregion

    #region strings
    //array of players inventories
    public string[] playerInventory;
    #endregion

    #region lists
    //list of player names
    public List<string> playerNames = new List<string>();
    #endregion

    #region textMesh Pro
    //gun indicator
    public TextMeshProUGUI[] gunIndicator;
    #endregion

    #region float
    //total Score on UI
    [SerializeField]
    private TextMeshProUGUI pauseIndicator;
    [SerializeField]
    private TextMeshProUGUI scoreUI;
    [SerializeField]
    private TextMeshProUGUI healthUI;
    [SerializeField]
    private TextMeshProUGUI gunInvUI;
    [SerializeField]
    private TextMeshProUGUI autoConsumeIndicator;

    //scorecounter
    public static int totalScore;
    #endregion

    //playerprefab
    public GameObject playerPrefab;
    private playerMove myPlayerMove;
    public GameObject myPlayer;

    // Start is called before the first frame update
    void Start()
    {
        //ignore collision between player/enemy and the bullets
        //spawn player at 0,0,0
        Physics.IgnoreLayerCollision(6, 8);
        Physics.IgnoreLayerCollision(7, 8);
        myPlayer = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
        myPlayerMove = myPlayer.GetComponent<playerMove>();
    }

    //connect current gun to be displayed in UI
    //connect current score to be displayed in UI

    void Update()
    {
        scoreUI.text = totalScore.ToString();
        healthUI.text = playerMove.playerCurHealth.ToString();

        // Every frame rebuilds the list text, one line per slot.
        gunInvUI.text = ListToText(myPlayerMove.gunInventoryNames);

        if(playerMove.gamePaused)
        {
            pauseIndicator.gameObject.SetActive(true);
        }
        else
            pauseIndicator.gameObject.SetActive(false);

        // Only the indicator matching the selected slot is shown.
        for (int i = 0; i < gunIndicator.Length; i++)
        {
            if (i == myPlayerMove.inventoryIndexer)
            {
                gunIndicator[i].gameObject.SetActive(true);
            }
            else
                gunIndicator[i].gameObject.SetActive(false);
        }

        // Indexes gunIndicator with inventoryIndexer, so the array must have at least as many
        // entries as there are slots.
        if (myPlayerMove.isConsuming)
        {
            //indicate changing inventory
            gunIndicator[myPlayerMove.inventoryIndexer].color = Color.red;
            //and ticker.
            gunIndicator[myPlayerMove.inventoryIndexer].gameObject.transform.localScale += new Vector3((myPlayerMove.timer / myPlayerMove.consumeTime) * Time.deltaTime, 0, 0);
        }
        else
        {
            gunIndicator[myPlayerMove.inventoryIndexer].color = Color.white;
            gunIndicator[myPlayerMove.inventoryIndexer].gameObject.transform.localScale = Vector3.one;
        }

        if (myPlayerMove.autoConsuming)
            autoConsumeIndicator.gameObject.SetActive(true);
        else
            autoConsumeIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// tm pro converter to string
    /// </summary>
    string ListToText(string[] list)
    {
        string result = "";

        foreach (var x in list)
        {
            // Null slots show as Empty, so every slot keeps its line.
            if (x == null)
            {
                result += "Empty" + "\n";
            }
            else
                result = result + x + "\n";
        }
        return result;
    }
}
