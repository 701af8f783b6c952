using System.Collections.Generic;
using UnityEngine;

// A room of a Building: its name, its furniture and the knockable objects put on the furniture.
[System.Serializable]
public class Room {
	public string roomName;
	public List<Furniture> furniture = new List<Furniture>();
	public List<GameObject> physObjs = new List<GameObject>();

	[System.Serializable]
	public class Furniture {
		public GameObject furnObj;
		// Free space kept between this piece and other pieces, in tenths of a unit
		public int padding;
		// Stands with its back to the nearest wall, facing into the room
		public bool againstWall;
		// Percent chance that each copy is placed
		public int chance;
		public int maxNum;

		public Furniture(GameObject furnObj, int padding, bool againstWall, int chance, int maxNum) {
			this.furnObj = furnObj;
			this.padding = padding;
			this.againstWall = againstWall;
			this.chance = chance;
			this.maxNum = maxNum;
		}
	}
}
