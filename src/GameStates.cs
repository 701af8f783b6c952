// States of a level in play.
public enum GameStates { MAIN, INTERMISSION, PAUSED, PREEND, END }
