using UnityEngine;

public class NGUISliderAnimationHelper : MonoBehaviour {

    [SerializeField]
    float value;

    float oldValue;
    UISlider slider;

    // Use this for initialization
    void Awake()
    {
        slider = GetComponent<UISlider>();
    }
	
	// Update is called once per frame
	void Update () {
        // The slider is set only when the serialized value changes, e.g. when an animation drives
        // it.
        if (slider == null || value == oldValue)
        {
            return;
        }

        slider.Set(value, true);
        oldValue = value;
    }
}
