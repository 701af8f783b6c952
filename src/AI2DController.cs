/*
 * Moves a rigidbody across the horizontal plane in a random wandering pattern. It starts on a
 * random heading, and it turns by 100 to 259 degrees about Y in three cases: a 2 to 8 second timer
 * runs out, a raycast finds a hitLayers collider within one frame's step, or the body touches a
 * Level, Wall or PlayObj collider. The heading is kept in moveDir and shown by pointing
 * transform.right along it. FixedUpdate reads LevelManager's building bounds, room list and
 * current room, and moves the object into another room once it leaves those bounds.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public partial class AI2DController : MonoBehaviour

{
    public float speed;

    public LayerMask hitLayers;

    public Rigidbody thisRB;

    private float switchTimer;

    private Vector3 moveDir = new Vector3(1, 0, 0);

    public virtual void Start()
    {
        switchTimer = UnityEngine.Random.Range(2f, 8f);
        // The int overload of Random.Range excludes its upper bound, so the start heading is
        // (1,0,0) turned 0 to 358 degrees about Y.
        moveDir = (Quaternion.Euler(0, UnityEngine.Random.Range(0, 359), 0) * moveDir).normalized;
        transform.right = moveDir;
    }

    public virtual void Update()
    {
        // A time scale of 0 freezes the timer, the turning and the movement.
        if (Time.timeScale != 0)
        {
            if (switchTimer <= 0)
            {
                // Turning by 100 to 259 degrees always sends the body back roughly the way it
                // came, never less than 100 degrees off its old heading.
                moveDir = (Quaternion.Euler(0, UnityEngine.Random.Range(100, 260), 0) * moveDir).normalized;
                transform.right = moveDir;
                switchTimer = UnityEngine.Random.Range(2f, 8f);
            }
            else switchTimer -= Time.deltaTime;
            transform.right = moveDir;
            // The ray is exactly one step long (speed times deltaTime), floored at 0.0001 so it
            // keeps a length at zero speed. For example, speed 2 at deltaTime 0.02 casts 0.04
            // units, and the move happens only if nothing is hit.
            if (!Physics.Raycast(transform.position, moveDir.normalized,
                Vector3.Distance(transform.position, transform.position +
                moveDir * Mathf.Max((Time.deltaTime * speed), 0.0001f)), hitLayers))
                thisRB.MovePosition(transform.position + moveDir * Time.deltaTime * speed);
            else
            {
                moveDir = (Quaternion.Euler(0, UnityEngine.Random.Range(100, 260), 0) * moveDir).normalized;
                transform.right = moveDir;
            }
        }
    }

    public virtual void FixedUpdate()
    {
        // The Z coordinate is negated before the bounds test, so the bounds are checked against
        // the mirrored Z position.
        if (
            !LevelManager.currBuildingBounds.Contains(new Vector3(
            transform.position.x, transform.position.y,
            -transform.position.z)))
        {
            int newRoomInd = UnityEngine.Random.Range(0, LevelManager.roomTransforms.Count);
            // If the random room is the current one and there is more than one room, the next
            // index is used, with the last index wrapping to 0. With 3 rooms, current index 2 and
            // pick 2, the result is 0.
            if (newRoomInd == LevelManager.roomTransforms.IndexOf(LevelManager.currRoomTransform) &&
                LevelManager.roomTransforms.Count > 1)
                newRoomInd = (newRoomInd != (LevelManager.roomTransforms.Count - 1)) ? (newRoomInd + 1) :
                    0;
            Transform newRoomTrigger = LevelManager.roomTransforms[newRoomInd].Find("Trigger");
            // Only X and Z are taken from the target room's Trigger child, so the height is kept.
            Vector3 newPos = transform.position;
            newPos.x = newRoomTrigger.position.x;
            transform.position = newPos;
            newPos = transform.position;
            newPos.z = newRoomTrigger.position.z;
            transform.position = newPos;
        }
    }

    public virtual void OnCollisionStay(Collision col)
    {
        if (
            (col.gameObject.layer == LayerMask.NameToLayer("Level")) ||
            (col.gameObject.layer == LayerMask.NameToLayer("Wall")) ||
            (col.gameObject.layer == LayerMask.NameToLayer("PlayObj")))
        {
            moveDir = (Quaternion.Euler(0, UnityEngine.Random.Range(100, 260), 0) * moveDir).normalized;
            transform.right = moveDir;
        }
    }
}
