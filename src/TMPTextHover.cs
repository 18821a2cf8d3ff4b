using UnityEngine;
using TMPro;

/// <summary>
/// Holds text hover settings; neither Start nor Update uses them.
/// </summary>
public class TMPTextHover : MonoBehaviour
{
    private TextMeshProUGUI text;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float current;
    [SerializeField]
    private float target;

    public Vector3 targetPos;



    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    
}
