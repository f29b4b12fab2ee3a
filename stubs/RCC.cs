// Stand-in for the Realistic Car Controller store asset (car physics; no registry serves it): only
// the settings, camera and car members that the scripts call.
using UnityEngine;

public class RCC_Settings
{
	public enum MobileController { TouchScreen, Gyro, SteeringWheel }

	public static RCC_Settings Instance { get; } = new RCC_Settings ();

	public MobileController mobileController;
}

public class RCC_Camera : MonoBehaviour
{
	public RCC_CarControllerV3 playerCar;

	public void SetTarget (GameObject player) => playerCar = player.GetComponent<RCC_CarControllerV3> ();
}

public class RCC_CarControllerV3 : MonoBehaviour
{
	public bool engineRunning = true;
}
