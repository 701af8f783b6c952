// What hitting an object in the VR menu does.
public enum VRMenuItem { PLAY = 0, LITTERBOX = 1, QUIT = 2 }
