/*
 * Builds the keyboard-and-mouse action set for the cat. Each PlayerAction collects default
 * bindings, and pairs of actions are joined into one-axis actions whose value is the positive
 * action minus the negative one. Bind is a helper that creates a named action and adds each given
 * key as its own binding.
 */
using InControl;

// The desktop cat's controls, bound to keyboard and mouse.
public class CatActions : PlayerActionSet {
	public PlayerAction MoveLeft, MoveRight, MoveForward, MoveBack, LookLeft, LookRight, LookUp, LookDown;
	public PlayerOneAxisAction MoveHoriz, MoveVert, LookHoriz, LookVert;
	public PlayerAction Jump, Crouch, Meow, SwatForward, SwatLeft, SwatRight, SwatForwardL, SwatForwardR;

	public CatActions() {
		MoveLeft = Bind("Move Left", Key.A, Key.LeftArrow);
		MoveRight = Bind("Move Right", Key.D, Key.RightArrow);
		MoveForward = Bind("Move Forward", Key.W, Key.UpArrow);
		MoveBack = Bind("Move Back", Key.S, Key.DownArrow);
		// MoveVert is negative forward, as the cat's movement code expects.
		MoveHoriz = CreateOneAxisPlayerAction(MoveLeft, MoveRight);
		MoveVert = CreateOneAxisPlayerAction(MoveForward, MoveBack);
		LookLeft = CreatePlayerAction("Look Left"); LookLeft.AddDefaultBinding(Mouse.NegativeX);
		LookRight = CreatePlayerAction("Look Right"); LookRight.AddDefaultBinding(Mouse.PositiveX);
		LookDown = CreatePlayerAction("Look Down"); LookDown.AddDefaultBinding(Mouse.NegativeY);
		LookUp = CreatePlayerAction("Look Up"); LookUp.AddDefaultBinding(Mouse.PositiveY);
		// The second argument is the positive side, so moving the mouse right gives a positive
		// LookHoriz and moving it up gives a positive LookVert.
		LookHoriz = CreateOneAxisPlayerAction(LookLeft, LookRight);
		LookVert = CreateOneAxisPlayerAction(LookDown, LookUp);
		Jump = Bind("Jump", Key.Space);
		Crouch = Bind("Crouch", Key.LeftControl, Key.C);
		Meow = Bind("Meow", Key.M);
		SwatLeft = Bind("Swat Left", Key.Q);
		SwatRight = Bind("Swat Right", Key.E);
		SwatForward = Bind("Swat Forward", Key.F);
		SwatForwardL = CreatePlayerAction("Swat Forward Left"); SwatForwardL.AddDefaultBinding(Mouse.LeftButton);
		SwatForwardR = CreatePlayerAction("Swat Forward Right"); SwatForwardR.AddDefaultBinding(Mouse.RightButton);
	}

	PlayerAction Bind(string name, params Key[] keys) {
		PlayerAction a = CreatePlayerAction(name);
		// Each key becomes a separate binding, so either Key.A or Key.LeftArrow alone moves left;
		// calling with no keys leaves the action unbound.
		foreach(Key k in keys) a.AddDefaultBinding(k);
		return a;
	}
}
