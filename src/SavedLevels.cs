using System;

// Holds the record of a level the player saved (building index and seed).
public static class SavedLevels {
	[Serializable]
	public class LevelData {
		public int levelType;
		public int levelSeed;
		public LevelData() {}
		public LevelData(int levelType, int levelSeed) { this.levelType = levelType; this.levelSeed = levelSeed; }
	}
}
