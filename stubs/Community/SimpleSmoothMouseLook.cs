// Stand-in for the community SimpleSmoothMouseLook script: turns its transform (and characterBody) from the mouse axes.
using UnityEngine;

public class SimpleSmoothMouseLook : MonoBehaviour
{
	/// <summary>
	/// Sensitivity 2 and smoothing 3 are fixed private values in this stub, whereas the community
	/// script exposes them as public fields that can be set in the Inspector.
	/// </summary>
	Vector2 sensitivity = new Vector2(2, 2);
	Vector2 smoothing = new Vector2(3, 3);
	Vector2 targetDirection;
	public Vector2 targetCharacterDirection;
	public GameObject characterBody;
	Vector2 mouseAbsolute, smoothMouse;

	public virtual void Start()
	{
		targetDirection = transform.localRotation.eulerAngles;
		if (characterBody) targetCharacterDirection = characterBody.transform.localRotation.eulerAngles;
	}

	public virtual void Update()
	{
		Quaternion targetOrientation = Quaternion.Euler(targetDirection);
		float sx = Mathf.Max(smoothing.x, 1f), sy = Mathf.Max(smoothing.y, 1f);
		smoothMouse.x = Mathf.Lerp(smoothMouse.x, Input.GetAxis("Mouse X") * sensitivity.x * sx, 1f / sx);
		smoothMouse.y = Mathf.Lerp(smoothMouse.y, Input.GetAxis("Mouse Y") * sensitivity.y * sy, 1f / sy);
		mouseAbsolute.x += smoothMouse.x; mouseAbsolute.y += smoothMouse.y;
		mouseAbsolute.y = Mathf.Clamp(mouseAbsolute.y, -90f, 90f);
		transform.localRotation = Quaternion.AngleAxis(-mouseAbsolute.y, targetOrientation * Vector3.right) * targetOrientation;
		Quaternion yaw = Quaternion.AngleAxis(mouseAbsolute.x, Vector3.up);
		if (characterBody) characterBody.transform.localRotation = yaw * Quaternion.Euler(targetCharacterDirection);
		else transform.localRotation = yaw * transform.localRotation;
	}
}
