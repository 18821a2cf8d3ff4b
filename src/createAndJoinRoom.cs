/*
 * Loads the space scene asynchronously, replacing open scenes; the input fields are unread here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class createAndJoinRoom : MonoBehaviour
{
    public TMP_InputField createInput;
    public TMP_InputField joinInput;

    public void StartGame()
    {
        SceneManager.LoadSceneAsync("space", LoadSceneMode.Single);
    }
}
