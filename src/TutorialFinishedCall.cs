/*
 * Looks up the GameButton on the object named ButtonScript in Awake, and BtnContinue forwards to
 * its BtnPause only if that lookup found one.
 */
using UnityEngine;

public class TutorialFinishedCall : MonoBehaviour {

    private GameButton _buttonScript;
    void Awake()
    {
        GetButtonScript();   
    }

    public void BtnContinue()
    {
        if (_buttonScript != null)
            _buttonScript.BtnPause();
    }

    private void GetButtonScript()
    {
        _buttonScript = GameObject.Find("ButtonScript").GetComponent<GameButton>();
    }
}
