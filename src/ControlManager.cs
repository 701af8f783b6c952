// The current control set and options panel.
public static class ControlManager {
	public static CatActions currActions = new CatActions();
	public static OptionsPanel optionsScript;
}
