/*
 * Keeps a single music object alive across scene loads; later copies destroy their own object.
 */
using UnityEngine;

public class bgMusic : MonoBehaviour
{
    public static bgMusic bgInstance;

    void Awake()
    {
        if (bgInstance != null && bgInstance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            bgInstance = this;
            DontDestroyOnLoad(this);
        }
    }
}
