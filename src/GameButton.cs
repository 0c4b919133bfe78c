using UnityEngine;

public class GameButton : MonoBehaviour
{
    // Toggles the pause: a paused game runs again, a running one stops.
    public void BtnPause()
    {
        Time.timeScale = Time.timeScale == 0f ? 1f : 0f;
    }
}
