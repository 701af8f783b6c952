using System.Collections.Generic;
using UnityEngine;

// Intro texts; entry i is shown through the localization keys "Motive<i>" / "Directive<i>".
public class MotiveTextList : ScriptableObject {
	public List<string> motives = new List<string>();
	public List<string> directives = new List<string>();
}
