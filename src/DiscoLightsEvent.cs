/*
 * Turns the room light into a spinning disco light. StartEvent saves the light's intensity, color
 * and rotation, applies the cookie and a random fully saturated hue, and adds a dim directional
 * fill light. While inDisco is set, Update spins the light and re-rolls its hue every freq
 * seconds. StopEvent destroys the fill light and puts the saved values back.
 */
using System;

using UnityEngine;

[Serializable]
public partial class DiscoLightsEvent : EventObject {
	public float freq;

	public float intensity;

	public Texture2D lightCookie;

	public float lightSpeed;

	public DiscoLightsEvent() {
		freq = 1;
		intensity = 1.5f;
		lightSpeed = 10;
	}

	private bool inDisco;

	private float discoTimer;

	private HSBColor startColor;

	private float startInt;

	private Quaternion startRot;

	private GameObject newLight;

	private Light newLightLight;

	public virtual void Update() {
		if(inDisco) {
			// The room light orbits the world origin about the vertical axis at lightSpeed degrees
			// per second, which changes both its position and its rotation.
			LevelManager.roomManager.roomLight.transform.RotateAround(Vector3.zero, Vector3.up, lightSpeed * Time.deltaTime);
			// The hue changes every freq seconds, while saturation stays at 1 and brightness and
			// alpha keep the original values.
			if(discoTimer >= freq) {
				LevelManager.roomManager.roomLight.color = HSBColor.ToColor(new HSBColor(UnityEngine.Random.Range(0, 1f), 1, startColor.b, startColor.a));
				discoTimer = 0;
			}
			discoTimer += Time.deltaTime;
		}
	}

	public override void StartEvent() {
		inDisco = true;
		// The fill light copies the original color and placement at intensity 0.3, so the room
		// stays lit while the main light is recolored.
		newLight = new GameObject("TempLight");
		newLightLight = (Light) newLight.AddComponent(typeof(Light));
		newLightLight.type = LightType.Directional;
		newLightLight.intensity = 0.3f;
		newLightLight.color = LevelManager.roomManager.roomLight.color;
		newLight.transform.position = LevelManager.roomManager.roomLight.transform.position;
		newLight.transform.rotation = LevelManager.roomManager.roomLight.transform.rotation;
		startInt = LevelManager.roomManager.roomLight.intensity;
		LevelManager.roomManager.roomLight.intensity = intensity;
		LevelManager.roomManager.roomLight.cookie = lightCookie;
		// startColor is captured before the first recolor so that StopEvent can restore the real
		// original.
		startColor = new HSBColor(LevelManager.roomManager.roomLight.color);
		LevelManager.roomManager.roomLight.color = HSBColor.ToColor(new HSBColor(UnityEngine.Random.Range(0, 1f), 1, startColor.b, startColor.a));
		startRot = LevelManager.roomManager.roomLight.transform.rotation;
	}

	public override void StopEvent() {
		inDisco = false;
		Destroy(newLight);
		LevelManager.roomManager.roomLight.intensity = startInt;
		// The cookie is cleared rather than restored to any earlier value.
		LevelManager.roomManager.roomLight.cookie = null;
		LevelManager.roomManager.roomLight.color = HSBColor.ToColor(startColor);
		LevelManager.roomManager.roomLight.transform.rotation = startRot;
		base.StopEvent();
	}
}
