/*
 * Component whose Start and Update are empty, adding no behaviour.
 */
using UnityEngine;

public class hardPoint : MonoBehaviour
{
    private void Start()
    {

    }

    void Update()
    {
        
    }
}
