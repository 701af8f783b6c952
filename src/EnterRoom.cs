/*
 * Marks the room this trigger belongs to as the current one and switches the renderers of all
 * rooms on or off. In non-VIVE modes, entry comes from OnTriggerStay with the player object, which
 * shows this room and its adjacent rooms. In VIVE mode, Update tests roomManager.playerPos against
 * the box bounds and shows only this room, and a ViewCollider can also switch this room on.
 * Renderer state is kept in LevelManager.roomsActive, indexed by room number. inTrigger stops the
 * switch from repeating every frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public partial class EnterRoom : MonoBehaviour

{
    public string roomName = string.Empty;

    public int roomNumber;

    private RoomManager roomManager;

    private GameObject playerObj;

    private bool inTrigger;

    private GameObject socialCamera;

    private float colliderHeight;

    private BoxCollider thisColl;

    public virtual void Start()
    {
        // The height is one unit less than the box collider's Y size.
        colliderHeight = ((BoxCollider)gameObject.GetComponent(typeof(BoxCollider))).size.y - 1;
        roomManager = LevelManager.roomManager;
        if (LevelManager.currVRMode == LevelManager.VRModes.VIVE)
            thisColl = (BoxCollider)gameObject.GetComponent(typeof(BoxCollider));
    }

    public virtual void Update()
    {
        // The player is looked up by name once roomManager is initialized. Until the player is
        // found, every room switch below is skipped.
        if (roomManager.initialized && (playerObj == null))
        {
            if (LevelManager.currVRMode != LevelManager.VRModes.VIVE)
                playerObj = GameObject.Find("FPSController(Clone)");
            else
                playerObj = GameObject.Find("VRPlayer");
            // The head is taken from roomManager.playerObj by a fixed child path, not from the
            // local playerObj just found.
            roomManager.playerHead = roomManager.playerObj.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(2);
        }
        if (
            LevelManager.currVRMode == LevelManager.VRModes.VIVE &&
            (roomManager != null) &&
            roomManager.initialized &&
            (playerObj != null))
        {
            // Entry is detected by the player position entering the bounds. The early return skips
            // the exit check in the same frame.
            if ((!inTrigger) && thisColl.bounds.Contains(roomManager.playerPos))
            {
                LevelManager.currRoomTransform = transform.parent;
                inTrigger = true;
                if (socialCamera && socialCamera.activeInHierarchy)
                    socialCamera.transform.position = new
                    Vector3(transform.position.x, colliderHeight / 2, transform.position.z);
                IterateRooms(true);
                return;
            }
            // Clearing inTrigger once the player leaves the bounds lets the next entry fire again.
            if (inTrigger && !thisColl.bounds.Contains(roomManager.playerPos))
                inTrigger = false;
        }
    }

    public virtual void Init(string rN, int rNum)
    {
        roomName = rN;
        roomNumber = rNum;
    }

    public virtual void OnTriggerStay(Collider col)
    {
        if (
            (!inTrigger) &&
            (roomManager != null) &&
            roomManager.initialized &&
            (playerObj != null))
        {
            // IterateRooms(false) keeps the adjacent rooms visible in this mode.
            if (col.gameObject.name == "FPSController(Clone)" ||
                col.gameObject.name == "VRPlayer")
            {
                LevelManager.currRoomTransform = transform.parent;
                inTrigger = true;
                if (socialCamera && socialCamera.activeInHierarchy)
                    socialCamera.transform.position = new Vector3(transform.position.x, colliderHeight, transform.position.z);
                IterateRooms(false);
            }
        }
        if (
            LevelManager.currVRMode == LevelManager.VRModes.VIVE &&
            (roomManager != null) &&
            (LevelManager.roomsActive.Count > 0) &&
            roomManager.initialized &&
            (playerObj != null) &&
            (!inTrigger) &&
            (col.gameObject.name == "ViewCollider"))
        {
            // Renderers are switched only when the room is not already marked active, which avoids
            // walking every renderer each frame.
            if (!LevelManager.roomsActive[roomNumber])
            {
                SetRoomRenderers(roomNumber, true);
                LevelManager.roomsActive[roomNumber] = true;
            }
            inTrigger = true;
        }
    }

    public virtual void IterateRooms(bool turnOffAdj)
    {
        for (int i = 0; i < LevelManager.roomTransforms.Count; i++)
        {
            // For example, with roomNumber 2 and adjRooms[2] holding 1 and 3, passing false turns
            // on rooms 1, 2 and 3 and turns off all others, while passing true leaves only room 2
            // on.
            if ((i == roomNumber) || (!turnOffAdj && LevelManager.adjRooms[roomNumber].Contains(i)))
            {
                SetRoomRenderers(i, true);
                LevelManager.roomsActive[i] = true;
            }
            else
            {
                SetRoomRenderers(i, false);
                LevelManager.roomsActive[i] = false;
            }
        }
    }

    public virtual void SetRoomRenderers(int rNum, bool turnOn)
    {
        // Each room maps int keys to lists of renderers. Null entries, such as destroyed
        // renderers, are skipped.
        foreach (KeyValuePair<int, List<Renderer>> tempPair in LevelManager.roomRendererDicts[rNum])
        {
            for (int i = 0; i < tempPair.Value.Count; i++)
            {
                if (tempPair.Value[i] != null)
                    tempPair.Value[i].enabled = turnOn;
            }
        }
    }

    /// <summary>
    /// Any collider leaving the trigger hides this room and clears inTrigger, whatever that
    /// collider is.
    /// </summary>
    public virtual void OnTriggerExit(Collider col)
    {
        inTrigger = false;
        SetRoomRenderers(roomNumber, false);
        if (LevelManager.roomsActive.Count > 0)
            LevelManager.roomsActive[roomNumber] = false;
    }
}
