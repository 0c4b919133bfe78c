/*
 * Shows a server-chosen advertisement popup once per session and remembers which ads the user has
 * already closed. Start hides the popup and, after 0.2 seconds, CheckAdvertise posts device and
 * language details together with the stored seen-ad list. WaitAdvertise fills the texts from the
 * JSON reply, shows the popup, disables the UI camera's input and starts loading an image. Update
 * treats a press and release without dragging as a tap on the hit object. Cancel restores input,
 * stores the ad id, plays the closing animation and destroys the object.
 */
using UnityEngine;
using System.Collections;
public class Popup:MonoBehaviour
{
	public GameObject bgObj;
	public GameObject popupObj;
	public TextMesh Text;
	public TextMesh TextYes;
	public TextMesh TextNo;
	public GameObject Icon;
	public GameObject Banner;
	public UICamera pubUICam;

	/// <summary>
	/// While this is empty, tapping yes, banner or icon does nothing.
	/// </summary>
	private string adURL = string.Empty;
	private GameObject currentBtn;
	/// <summary>
	/// Set on press and cleared if the pointer moves more than 20 pixels on either axis, so a press
	/// at x=100 dragged to x=125 is not a tap.
	/// </summary>
	private bool oneTouch=false;
	private Vector2 mousePos;
	private RaycastHit hit;
	private string adId;
	private WWW www;

	void Start()
	{
		// Setting.adShowed becomes true only after a successful reply, so later instances skip the
		// request.
		if(!Setting.adShowed){
			bgObj.SetActive(false);
			popupObj.SetActive(false);
			Invoke("CheckAdvertise",0.2f);
		}
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape)){
			Cancel();
		}
		
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		if (Input.GetMouseButtonDown(0)) {
			mousePos=Input.mousePosition;
			oneTouch=true;
			if (Physics.Raycast(ray, out hit, 100)){
				currentBtn=hit.transform.gameObject;
			}else{
				currentBtn=null;
			}
		}
		if(Input.GetMouseButton(0)){
			if(Mathf.Abs(mousePos.x-Input.mousePosition.x)>20){
				oneTouch=false;
			}
			if(Mathf.Abs(mousePos.y-Input.mousePosition.y)>20){
				oneTouch=false;
			}
		}
		if (Input.GetMouseButtonUp(0)&& oneTouch) {
			if(currentBtn!=null){
				if(currentBtn.transform.name.Equals("PopupYes")||currentBtn.transform.name.Equals("PopupBanner")||currentBtn.transform.name.Equals("PopupIcon")){
					if(adURL!=string.Empty){
						Application.OpenURL(adURL);
						clickedAdvertise();
						Cancel();
					}
				}
				if(currentBtn.transform.name.Equals("PopupNo")){
					Cancel();
				}
			}
		}
	}
	
	void Cancel()
	{
		// Gives input back to the UI camera, which WaitAdvertise turned off while the popup was
		// shown.
		pubUICam.useMouse=true;
		pubUICam.useTouch=true;
		Hashtable adIds=new Hashtable();
		// The stored value is a JSON object of ad ids mapped to "1"; an empty string starts an
		// empty table.
		if(!UserPrefs.GetString("Advertise",string.Empty).Equals(string.Empty)){
			adIds=(Hashtable)Prime31.Json.jsonDecode(UserPrefs.GetString("Advertise",string.Empty));
		}			
		// adId is null when no ad arrived; an id already stored is not added again.
		if(adId!=null&&!adIds.ContainsKey(adId)){
			adIds.Add(adId,"1");
		}
		UserPrefs.SetString("Advertise",Prime31.Json.jsonEncode(adIds));
		animation.Play("popup_going");
		// The 0.5 second delay lets the closing animation run before destruction.
		Invoke("KillMe",0.5f);
	}
	
	void KillMe()
	{
		Destroy(gameObject);
	}
	
	public void clickedAdvertise()
	{
		WWWForm form=new WWWForm();
		form.AddField("game_code","real_basketball");
		form.AddField("version",17);
		form.AddField("platform",Application.platform.ToString());
		form.AddField("lang",UserPrefs.GetString("Language"));
		form.AddField("device_id",Setting.deviceId);
		form.AddField("ad_id",adId);
		www = new WWW("http://gamecenter.example/advertise/advertise.php", form);
	}


	void CheckAdvertise()
	{
		WWWForm form=new WWWForm();
		form.AddField("game_code","real_basketball");
		form.AddField("version",17);
		form.AddField("platform",Application.platform.ToString());
		form.AddField("lang",UserPrefs.GetString("Language"));
		form.AddField("device_id",Setting.deviceId);
		// Sends the ids of ads already closed under "old".
		form.AddField("old",UserPrefs.GetString("Advertise",string.Empty));
		www = new WWW("http://gamecenter.example/advertise/advertise.php", form);
		StartCoroutine(WaitAdvertise(www));
	}
	
	IEnumerator WaitAdvertise(WWW www){
		yield return www;
		if(www.error == null){	
			Setting.adShowed=true;
			// An empty body means no ad, yet adShowed is already set.
			if(www.text!=string.Empty){
				Hashtable AdInfo=(Hashtable)Prime31.Json.jsonDecode(www.text);
				if(AdInfo is Hashtable){
					adId=(string)AdInfo["id"];
					pubUICam.useMouse=false;
					pubUICam.useTouch=false;
					bgObj.SetActive(true);
					popupObj.SetActive(true);
					transform.GetComponent<Camera>().enabled=true;
					// Both image renderers stay hidden until WaitIcon loads a texture and enables
					// the target's renderer.
					Icon.GetComponent<MeshRenderer>().enabled=false;
					Banner.GetComponent<MeshRenderer>().enabled=false;
					Text.text=(string)AdInfo["text"];
					TextYes.text=(string)AdInfo["yes"];
					TextNo.text=(string)AdInfo["no"];
					adURL=(string)AdInfo["link"];

					// The icon is preferred; the banner is loaded only when no icon is named.
					if(((string)AdInfo["icon"])!=string.Empty){
						www = new WWW("http://gamecenter.example/advertise/img/"+(string)AdInfo["icon"]);
						StartCoroutine(WaitIcon(www,Icon));
					}
					else if(((string)AdInfo["banner"])!=string.Empty){
						www = new WWW("http://gamecenter.example/advertise/img/"+(string)AdInfo["banner"]);
						StartCoroutine(WaitIcon(www,Banner));
					}
					animation.Play("popup_coming");
				}
			}
		}
	}
	
	
	IEnumerator WaitIcon(WWW wwwIcon,GameObject obj)
	{
		yield return wwwIcon;
		if (wwwIcon.error == null){
			// Skips applying the texture if the target object no longer exists.
			if(obj!=null){
				obj.renderer.material.mainTexture = wwwIcon.texture;
				obj.GetComponent<MeshRenderer>().enabled=true;
			}
		}
	}
}
