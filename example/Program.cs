using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The host: builds a scene, runs it at 50 frames a second, feeds keys from standard input and prints
// what the game logs plus the HUD's timer and score once a second of game time.
public static class Program {
	public static int Main(string[] args) {
		List<string> pos = new List<string>();
		foreach(string a in args) if(a != "--vr") pos.Add(a);
		if(pos.Count == 0) {
			Console.WriteLine("usage: <scene> [seconds] [--vr]   scenes: " + string.Join(", ", Scenes.Names));
			return 0;
		}
		float seconds = pos.Count > 1 ? float.Parse(pos[1], CultureInfo.InvariantCulture) : 60;
		// Key lines: <second> <KeyCode> <down|up>
		List<(float t, KeyCode key, bool down)> keys = new List<(float, KeyCode, bool)>();
		if(Console.IsInputRedirected) {
			string line;
			while((line = Console.In.ReadLine()) != null) {
				string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if(w.Length == 3) keys.Add((float.Parse(w[0], CultureInfo.InvariantCulture), Enum.Parse<KeyCode>(w[1], true), w[2] == "down"));
			}
			keys.Sort((a, b) => a.t.CompareTo(b.t));
		}
		Scenes.Start(pos[0], Array.IndexOf(args, "--vr") >= 0);
		int k = 0, frames = (int)Math.Round(seconds * 50);
		float nextHud = 1;
		bool started = false;
		for(int f = 0; f < frames && !Application.quitRequested; f++) {
			for(; k < keys.Count && keys[k].t <= f * 0.02f + 1e-4f; k++) Input.SetKey(keys[k].key, keys[k].down);
			EngineHost.Step(0.02f);
			RoomManager rm = LevelManager.roomManager;
			if(rm != null && rm.initialized && !started) {
				started = true;
				Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s] level started");
			}
			if(Time.time >= nextHud - 1e-3f) {
				nextHud = MathF.Round(Time.time) + 1;
				if(rm != null && rm.playerUI != null && rm.playerUI.timerLabel != null)
					Console.WriteLine("[" + MathF.Round(Time.time) + " s] HUD " + rm.playerUI.timerLabel.text.Replace("\n", " ") + " | score " + (rm.playerUI.scoreLabel != null ? rm.playerUI.scoreLabel.text.Replace("\n", " ") : ""));
			}
		}
		return 0;
	}
}
