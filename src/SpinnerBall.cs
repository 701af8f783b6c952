/*
 * Moves this object in a circle of radius 0.908 around its parent in the XZ plane, keeping its
 * height. A paw touch starts a four-second coast that slows as the timer falls.
 */
using UnityEngine;

[System.Serializable]
public class SpinnerBall : UpgradeDispenser {

	private float ballAngle;
	private float radius = 0.908f;
	private float moveTimer;
	private int dir = 1;

	public override void Awake () {
		base.Awake ();
		ballAngle = Random.Range (0, 360);
	}

	public override void Update () {
		if(Time.timeScale != 0 ){
			if(moveTimer > 0)
				moveTimer -= Time.deltaTime;
			else
				moveTimer = 0;

			// The step is per frame rather than per second: just after a hit, moveTimer is about
			// 4, so the angle grows about 20 degrees a frame and then slows to zero.
			ballAngle += dir*moveTimer*5;
			// The forward vector is rotated from the parent's right axis by the current angle, so
			// the object turns as it travels.
			transform.forward =  Quaternion.AngleAxis(-ballAngle -90, Vector3.up)*  transform.parent.right;
			Vector3 tempPos = transform.position;
			float newX = transform.parent.position.x+radius*Mathf.Cos(ballAngle*Mathf.Deg2Rad);
			tempPos.x = newX;
			transform.position = tempPos;
			float newZ = transform.parent.position.z+radius*Mathf.Sin(ballAngle*Mathf.Deg2Rad);
			tempPos = transform.position;
			tempPos.z = newZ;
			transform.position = tempPos;
		}
	}

	public override void OnTriggerEnter (Collider col) {
		base.OnTriggerEnter (col);
		if(col.gameObject.name == "Paw")
			moveTimer = 4;
	}


}
