/*
 * Wanders a rigidbody in full 3D. It picks random Euler angles and moves along the resulting local
 * right axis. The heading is re-rolled every 2 to 8 seconds and whenever the body hits a Level,
 * Wall or PlayObj collider.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public partial class AI3DController : MonoBehaviour {
	public float speed;

	public Rigidbody thisRB;

	private float switchTimer;

	private Vector3 moveDir;

	public virtual void Start() {
		switchTimer = UnityEngine.Random.Range(2f, 8f);
		// Each angle is 0 to 358 because the int Random.Range excludes 359. moveDir is read after
		// the rotation is applied.
		transform.eulerAngles = new Vector3(UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359));
		moveDir = transform.right;
	}

	public virtual void Update() {
		if(switchTimer <= 0) {
			transform.eulerAngles = new Vector3(UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359));
			moveDir = transform.right;
			switchTimer = UnityEngine.Random.Range(2f, 8f);
		} else
			switchTimer -= Time.deltaTime;
		// Unlike AI2DController, this moves even when the time scale is 0 and does no raycast, so
		// only collisions turn it.
		thisRB.MovePosition(transform.position + (moveDir * Time.deltaTime * speed));
		// Draws a 5-unit red debug ray along the heading that lasts about one frame at 30 fps.
		Debug.DrawLine(transform.position, transform.position + (moveDir * 5), Color.red, 0.0333f);
	}

	public virtual void OnCollisionEnter(Collision col) {
		if((col.gameObject.layer == LayerMask.NameToLayer("Level")) ||
			(col.gameObject.layer == LayerMask.NameToLayer("Wall")) ||
			(col.gameObject.layer == LayerMask.NameToLayer("PlayObj"))) {
			transform.eulerAngles = new Vector3(UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359), UnityEngine.Random.Range(0, 359));
			moveDir = transform.right;
		}
	}
}
