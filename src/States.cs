// Movement states of the desktop cat.
public enum States { STANDING, WALKING, CROUCHING, CROUCHWALKING, JUMPING }
