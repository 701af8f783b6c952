/*
 * CacheTweens must run once the hint sprites are assigned; until then Update does nothing. After
 * that, each frame Update picks the sprite set from the last input type and replays the tween of
 * every hint whose action is active. The names array matches the sprites and tweens arrays and the
 * used flags in Update index for index, so all four must keep the same order.
 */
using UnityEngine;
using System.Collections.Generic;

// The tutorial scene's settings and its input hints: each hint sprite shows the key or pad button
// for its action and pulses (its tween) when that action is used.
[System.Serializable]
public class Tutorial : MonoBehaviour {
	public AudioClip backgroundMusic;
	public Mesh boxMesh, boxOutline, boxOpenMesh, boxOpenOutline;

	[HideInInspector]
	public UISprite moveUpSprite, moveDownSprite, moveLeftSprite, moveRightSprite;
	[HideInInspector]
	public UISprite lookUpSprite, lookDownSprite, lookLeftSprite, lookRightSprite;
	[HideInInspector]
	public UISprite jumpSprite, swatLeftSprite, swatRightSprite;

	private UISprite[] sprites;
	private UITweener[] tweens;
	private int inputType = -1;
	static readonly string[] names = { "MoveUp", "MoveDown", "MoveLeft", "MoveRight", "LookUp", "LookDown", "LookLeft", "LookRight", "Jump", "SwatLeft", "SwatRight" };

	public virtual void CacheTweens() {
		sprites = new UISprite[] { moveUpSprite, moveDownSprite, moveLeftSprite, moveRightSprite, lookUpSprite, lookDownSprite, lookLeftSprite, lookRightSprite, jumpSprite, swatLeftSprite, swatRightSprite };
		tweens = new UITweener[sprites.Length];
		// A missing sprite leaves its tween null, and Update skips it.
		for(int i = 0; i < sprites.Length; i++)
			if(sprites[i] != null) tweens[i] = sprites[i].GetComponent<UITweener>();
	}

	// type 0: keyboard and mouse, 1: gamepad.
	public virtual void UpdateInputSprites(int type) {
		inputType = type;
		for(int i = 0; i < sprites.Length; i++)
			if(sprites[i] != null) sprites[i].spriteName = "Tut" + names[i] + (type == 0 ? "Key" : "Pad");
	}

	public virtual void Update() {
		if(sprites == null || ControlManager.currActions == null)
			return;
		CatActions a = ControlManager.currActions;
		// The enum name is compared as text, so only a device binding gives type 1.
		int type = a.LastInputType.ToString() == "DeviceBindingSource" ? 1 : 0;
		if(type != inputType)
			UpdateInputSprites(type);
		// Axes count as used on every frame they are nonzero, so their tweens restart each frame
		// while held; buttons count only on the frame they are pressed. MoveVert is negative
		// forward, so a value below zero maps to MoveUp.
		bool[] used = { a.MoveVert.Value < 0, a.MoveVert.Value > 0, a.MoveHoriz.Value < 0, a.MoveHoriz.Value > 0,
			a.LookVert.Value > 0, a.LookVert.Value < 0, a.LookHoriz.Value < 0, a.LookHoriz.Value > 0,
			a.Jump.WasPressed, a.SwatLeft.WasPressed, a.SwatRight.WasPressed };
		for(int i = 0; i < tweens.Length; i++) {
			if(used[i] && tweens[i] != null) {
				tweens[i].ResetToBeginning();
				tweens[i].PlayForward();
			}
		}
	}
}
