using UnityEngine;

public class TestTrailer : MonoBehaviour {

    public Camera camera;
    public GameObject screenRenderTexture;
    private TrailRenderer _trailRenderer;

	public float distance = 1f;
	// Use this for initialization
	void Start () {
        _trailRenderer = gameObject.GetComponent<TrailRenderer>();
        _trailRenderer.enabled = false;

    }
	
	// Update is called once per frame
	void Update ()
	{
        
#if true        //position test
        {   float dist = (Camera.main.nearClipPlane + 0.01f);
            screenRenderTexture.transform.position = Camera.main.transform.position + Camera.main.transform.forward * dist;
            screenRenderTexture.transform.rotation = new Quaternion(0.0f, Camera.main.transform.rotation.y, 0, Camera.main.transform.rotation.w);
            float h = Mathf.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad * 0.5f) * dist * 2f;
            screenRenderTexture.transform.localScale = new Vector3(h * Camera.main.aspect, h, 0);
        }
#endif
		bool touchBegan = Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Began : false;
		bool touchMoved = Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Moved : false;
		bool touchEnded = Input.touchCount > 0 ? Input.GetTouch(0).phase == TouchPhase.Ended : false;
		Vector2 touchPosition = Input.touchCount > 0 ? Input.GetTouch(0).position : Vector2.zero;

		Vector3 touchPositionInWorldPoint = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, -camera.transform.position.z));
        touchPositionInWorldPoint.z = 0f;

        if (touchBegan)
		{
			transform.position = touchPositionInWorldPoint;
		}
		else if (touchMoved)
		{
			transform.position = touchPositionInWorldPoint;
			_trailRenderer.enabled = true;
		}
		else if (touchEnded)
		{
			_trailRenderer.enabled = false;
		}
	}



}
