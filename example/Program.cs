using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The host: builds a scene, runs it at 50 frames a second, feeds keys from standard input and prints
// what the game logs plus the HUD's timer and score once a second of game time.
public static class Program {
	public static int Main(string[] args) {
		List<string> pos = new List<string>();
		int seedAt = Array.IndexOf(args, "--seed");
		for(int i = 0; i < args.Length; i++) if(args[i] != "--vr" && (seedAt < 0 || i != seedAt && i != seedAt + 1)) pos.Add(args[i]);
		if(pos.Count == 0 || Array.IndexOf(Scenes.Names, pos[0]) < 0) {
			Console.WriteLine("usage: <scene> [seconds] [--vr] [--seed <house seed>]   scenes: " + string.Join(", ", Scenes.Names));
			return pos.Count == 0 ? 0 : 1;
		}
		float seconds = pos.Count > 1 ? F(pos[1]) : 60;
		// Key lines: <second> <KeyCode> <down|up>; VR controller lines: <second> controller<index> <vx> <vy> <vz> (velocity);
		// mouse lines: <second> mouse <dx> <dy> (the mouse axes for that frame)
		List<(float t, KeyCode key, bool down)> keys = new List<(float, KeyCode, bool)>();
		List<(float t, int dev, Vector3 v)> swings = new List<(float, int, Vector3)>();
		List<(float t, float dx, float dy)> mice = new List<(float, float, float)>();
		if(Console.IsInputRedirected) {
			string line;
			while((line = Console.In.ReadLine()) != null) {
				string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if(w.Length == 4) mice.Add((F(w[0]), F(w[2]), F(w[3])));
				if(w.Length == 3) keys.Add((F(w[0]), Enum.Parse<KeyCode>(w[1], true), w[2] == "down"));
				if(w.Length == 5) swings.Add((F(w[0]), int.Parse(w[1].Substring(10)), new Vector3(F(w[2]), F(w[3]), F(w[4]))));
			}
			keys.Sort((a, b) => a.t.CompareTo(b.t));
			swings.Sort((a, b) => a.t.CompareTo(b.t));
			mice.Sort((a, b) => a.t.CompareTo(b.t));
		}
		Scenes.Start(pos[0], Array.IndexOf(args, "--vr") >= 0);
		// A fixed seed builds the same house (as a saved level does)
		if(seedAt >= 0) { LevelManager.setSeed = true; LevelManager.litterboxSeed = int.Parse(args[seedAt + 1]); }
		Transform room = null;
		int k = 0, s = 0, m = 0, frames = (int)Math.Round(seconds * 50);
		float nextHud = 1;
		bool started = false;
		GameStates shown = GameStates.MAIN;
		for(int f = 0; f < frames && !Application.quitRequested; f++) {
			for(; k < keys.Count && keys[k].t <= f * 0.02f + 1e-4f; k++) Input.SetKey(keys[k].key, keys[k].down);
			for(; s < swings.Count && swings[s].t <= f * 0.02f + 1e-4f; s++) SteamVR_Controller.Input(swings[s].dev).velocity = swings[s].v;
			Input.SetAxis("Mouse X", 0); Input.SetAxis("Mouse Y", 0);
			for(; m < mice.Count && mice[m].t <= f * 0.02f + 1e-4f; m++) { Input.SetAxis("Mouse X", mice[m].dx); Input.SetAxis("Mouse Y", mice[m].dy); }
			EngineHost.Step(0.02f);
			RoomManager rm = LevelManager.roomManager;
			if(rm != null && rm.initialized && !started) {
				started = true;
				Log("level started, player " + rm.playerObj.name + ", mode " + LevelManager.currGameMode.mode);
			}
			if(started && LevelManager.currRoomTransform != room && (room = LevelManager.currRoomTransform) != null)
				Log("player in room " + room.name);
			// The end of a level: the wrap-up message, then the end screen's tally
			if(rm != null && rm.playerUI != null && rm.currGameState != shown && (shown = rm.currGameState) >= GameStates.PREEND) {
				PlayerUI u = rm.playerUI;
				string end = shown == GameStates.PREEND ? Line(u.preEndGameLabel) : string.Join(" | ", new[] { u.endGameLabel, u.newTallyWidget.activeSelf ? u.newTallyScoreLabel : u.tallyLabel, u.newTallyWidget.activeSelf ? u.newTallyTotalLabel : null, u.endGameNextButtonLabel }.Where(l => l != null && !string.IsNullOrEmpty(l.text)).Select(Line));
				Log(shown + ": " + end);
			}
			if(Time.time >= nextHud - 1e-3f) {
				nextHud = MathF.Round(Time.time) + 1;
				if(rm != null && rm.playerUI != null && rm.playerUI.timerLabel != null)
					Console.WriteLine("[" + MathF.Round(Time.time) + " s] HUD " + Line(rm.playerUI.timerLabel) + " | score " + Line(rm.playerUI.scoreLabel));
			}
		}
		if(Application.quitRequested) Log("quit requested");
		return 0;
	}

	static void Log(string s) { Console.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s] " + s); }

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static string Line(UILabel l) { return l == null || l.text == null ? "" : l.text.Replace("\n", " "); }
}
