using UnityEngine;

public class playerCamera : MonoBehaviour
{
    public Transform subject;
    public static bool cameraEnabled = true;

    public GameObject playerPrefab;

    /// <summary>
    /// subject must be the spawned player, or move is null and the assignment throws.
    /// </summary>
    private void Start()
    {
        playerPrefab = subject.gameObject;
        playerMove move = playerPrefab.GetComponent<playerMove>();
        move.activeCamera = this.gameObject;
    }

    private void Update()
    {
        // Switches the camera, not this object, so Update keeps running and turns it back on.
        GetComponent<Camera>().enabled = cameraEnabled;
        // Fixed height of 150 above the player for a top-down view.
        transform.position = new Vector3(subject.transform.position.x, 150,subject.transform.position.z);
    }
}
