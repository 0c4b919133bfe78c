/*
 * Keeps one instance of this component alive across scene loads and reachable through
 * sharedInstance; any later copy destroys its GameObject.
 */
using UnityEngine;

public class PushNotificationController : MonoBehaviour {
    public static PushNotificationController sharedInstance;
    void Awake()
    {
        if (PushNotificationController.sharedInstance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(transform.gameObject);
            PushNotificationController.sharedInstance = this;
        }

    }

    void Start() {
 
	}
	
}
