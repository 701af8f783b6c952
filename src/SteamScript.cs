/*
 * Once the Steam manager reports that it is initialized, logs the current user's Steam display
 * name at start.
 */
using UnityEngine;
using Steamworks;

[System.Serializable]
public class SteamScript : MonoBehaviour {

    public virtual void Start() {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log(name);
        }
    }
    public virtual void Update(){

    }

}
