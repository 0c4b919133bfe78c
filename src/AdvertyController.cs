/*
 * On Awake, switches its own GameObject off when the no-ads feature or VIP status is set;
 * otherwise gives Adverty the camera on the object named "MainCamera".
 */
using Adverty;
using RealBasketball.Core;
using RealBasketball.Network;
using UnityEngine;

public class AdvertyController : MonoBehaviour
{
	private void Awake()
	{
        if (GameController.Instance.Features.NoAds || BackendServices.Instance.VIP)
		{
			Disable();
			return;
		}
		SetUpAdverty();
	}

	private void SetUpAdverty()
	{
		AdvertySettings.SetMainCamera(GameObject.Find("MainCamera").GetComponent<Camera>());
	}

	private void Disable()
	{
		gameObject.SetActive(false);
	}
}
