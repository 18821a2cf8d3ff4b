using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Has no selection behaviour; HandleInputData does nothing for any value.
/// </summary>
public class weaponSelect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void HandleInputData(int val)
    {
        if(val == 0)
        {
            
        }

        
    }

}
