/*
 * Runs a single message box. Message fills the text from Localization by key, shows the buttons or
 * the waiting indicator for the MessageType and plays the alert sound; MessageType.None hides the
 * box. Callers subscribe to messageOk and messageCancel, and BtnOk or BtnCancel hides the box,
 * drops both subscriptions and then calls the matching handler once. Dismiss hides the box and
 * drops both subscriptions without calling either.
 */
using UnityEngine;

public class MessageScript : MonoBehaviour {

	public SoundManager soundManager;
	public AudioClip infoSound;
	public AudioClip questionSound;
	public AudioClip warningSound;

    public GameObject messageBox;
    public GameObject btnOk;
    public GameObject btnCancel;
    public GameObject waiting;

    public UILabel messageText;
    public UILabel btnOkLabel;
    public UILabel btnCancelLabel;

    [HideInInspector]
    public MessageType messageType;

    /// <summary>
    /// Lang is set in Start and refreshed on each Message, so a Localization.instance that appears
    /// after Start is still used. It must exist before any shown message.
    /// </summary>
    Localization Lang;
    private void Start() {
        if (Localization.instance != null)
            Lang = Localization.instance;
        messageType = MessageType.None;
    }

	/// <summary>
	/// The handlers are one-shot, because every closing path clears both events.
	/// </summary>
	public event System.Action messageOk;
	public event System.Action messageCancel;

	public void Message(string messageKey, MessageType type, AlertType alert) {
        messageType = type;

        if (type != MessageType.None) {

            if (Localization.instance != null)
                Lang = Localization.instance;

            messageBox.SetActiveRecursively(true);

            messageText.text = Lang.Get(messageKey);
            // Every button and the indicator are hidden first, and only the ones for the type are
            // shown again. Wait shows no button, so only another Message call or Dismiss closes
            // it.
            btnOk.SetActiveRecursively(false);
            btnCancel.SetActiveRecursively(false);
            waiting.active = false;


            if (type == MessageType.OkCancel) {
                // Pairs sit at x -100 and 100, and a single button is centred at x 0.
                btnOk.transform.localPosition = new Vector3(-100, -90f, 0f);
                btnCancel.transform.localPosition = new Vector3(100, -90f, 0f);
                btnOkLabel.text = Lang.Get("Ok");
                btnCancelLabel.text = Lang.Get("Cancel");
                btnOk.SetActiveRecursively(true);
                btnCancel.SetActiveRecursively(true);
            } else if (type == MessageType.YesNo) {
                btnOk.transform.localPosition = new Vector3(-100, -90f, 0f);
                btnCancel.transform.localPosition = new Vector3(100, -90f, 0f);
                btnOkLabel.text = Lang.Get("Yes");
                btnCancelLabel.text = Lang.Get("No");
                btnOk.SetActiveRecursively(true);
                btnCancel.SetActiveRecursively(true);

            } else if (type == MessageType.OnlyOk) {
                // OnlyOk shows the OK button alone, so pressing it fires messageOk.
                btnOk.transform.localPosition = new Vector3(0, -90f, 0f);
                btnOkLabel.text = Lang.Get("Ok");
                btnOk.SetActiveRecursively(true);

            } else if (type == MessageType.OnlyCancel) {
                btnCancel.transform.localPosition = new Vector3(0, -90f, 0f);
                btnCancelLabel.text = Lang.Get("Cancel");
                btnCancel.SetActiveRecursively(true);

            } else if (type == MessageType.Wait) {
                waiting.active = true;
            }

            // AlertType.None plays no sound.
            if (alert == AlertType.Info)
                soundManager.PlayOneShot(infoSound);
            else if (alert == AlertType.Question)
                soundManager.PlayOneShot(questionSound);
            else if (alert == AlertType.Warning)
                soundManager.PlayOneShot(warningSound);
            
        } else
			messageBox.SetActiveRecursively(false);
	}

    public void Dismiss() {
        Message(string.Empty, MessageType.None, AlertType.None);
        if (messageCancel != null)
            messageCancel = null;
        if (messageOk != null)
            messageOk = null;
    }

	void BtnOk() {
        Message(string.Empty, MessageType.None, AlertType.None);
        if (messageCancel != null)
            messageCancel = null;

		// The event is copied and cleared before the call, so a handler can open a follow-up
		// message and subscribe new handlers without losing them.
		if (messageOk != null) {
			System.Action handler = messageOk;
			messageOk = null;
			handler();
		}
		// The click sound plays after the handler has run.
		soundManager.PlayOneShot(infoSound);
	}

	void BtnCancel() {
        // Same as BtnOk, but with the cancel handler.
        Message(string.Empty, MessageType.None, AlertType.None);
        if (messageOk != null)
            messageOk = null;

		if (messageCancel != null) {
			System.Action handler = messageCancel;
			messageCancel = null;
			handler();
		}
		soundManager.PlayOneShot(infoSound);
	}
}
