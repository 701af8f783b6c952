/*
 * Tests each special event while it runs and again after it ends. Started moves the chosen event
 * to the front of LevelManager.currEvents, sets Application.isEditor and presses Alpha4, then
 * checks that the event panel shows the event's localized name. RunOut plays past the event's
 * length and checks that the panel has closed. The laser pointer and mouse tests end their events
 * by catching the target instead. They then check the caught stat, the single reward box, and that
 * targets and indicators are gone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Special events, scheduled (popup) or started by the debug keys, each changing the level and
// putting it back when it ends.
public class EventTests {
	// A level with the named event next in the queue, started by debug key 4 as in an editor build.
	static RoomManager Started(string key, RoomManager rm = null) {
		// Passing rm lets a test read values from the level before the event starts, as the dim
		// lights test does with the light intensity.
		rm = rm ?? Play.Level();
		SpecialEvent ev = LevelManager.currEvents.First(e => e.eventName == key);
		// Removing and reinserting at index 0 puts the chosen event next. First throws
		// InvalidOperationException if no event of that name is queued.
		LevelManager.currEvents.Remove(ev);
		LevelManager.currEvents.Insert(0, ev);
		Application.isEditor = true;
		Play.Key(KeyCode.Alpha4);
		Assert.True(rm.inEvent);
		Assert.True(rm.playerUI.eventPanel.activeSelf);
		Assert.Contains(Localization.Get(key), rm.playerUI.eventLabel.text);
		return rm;
	}

	// Runs past the event's duration: the schedule ends it by itself.
	static void RunOut(RoomManager rm, float dur) {
		// The extra half second leaves room for the step in which the schedule ends the event. A
		// 20 second event is checked after 20.5 seconds of play.
		Play.Seconds(dur + 0.5f);
		Assert.False(rm.inEvent);
		Assert.False(rm.playerUI.eventPanel.activeSelf);
		Play.NoErrors();
	}

	// The treasure box a caught toy drops, whole or broken on the floor
	static bool RewardBox(GameObject g) { return g.name == "TreasureBox(Clone)" || g.name == "BoxPieces(Clone)"; }

	// The popup starts its event only while the level still runs: not once the goal is reached
	[Theory]
	[InlineData(59, false, false)]
	[InlineData(61, false, true)]
	[InlineData(61, true, false)]
	public void ScheduleShowsThePopupOnlyWhenTheEventCanFinishWithAMinuteLeft(float spare, bool won, bool starts) {
		// Each case is traced here. With 59 spare seconds no popup ever shows. With 61 the popup
		// shows and the event starts. With 61 and won, the goal is reached once the popup is up,
		// and the event never starts.
		RoomManager rm = Play.Level();
		bool popup = false;
		// The loop runs at most 950 steps of 0.1 s, about 95 s of play. It stops once the event
		// runs, or, in the won case, as soon as the popup is up, so the goal is reached while the
		// event is still pending.
		for(int i = 0; i < 950 && !rm.inEvent && !(popup && won); i++) {
			// The timer is reset every step so the time left always exceeds the next event's
			// length by exactly spare. For example, a 20 s event with spare 61 gets 81.
			if(LevelManager.currEvents.Count > 0) rm.gameTimer = LevelManager.currEvents[0].eventDur + spare;
			EngineHost.Step(0.1f);
			// The |= keeps the flag set once any popup has been seen, even after it closes.
			popup |= Play.All<EventPopup>(true).Any();
		}
		if(won) {
			rm.GoalReached();
			Play.Seconds(5);
			Assert.Empty(Play.All<EventPopup>(true));
		}
		Assert.Equal(spare > 60, popup);
		Assert.Equal(starts, rm.inEvent);
		Play.NoErrors();
	}

	[Fact]
	public void DimLightsDarkensAndMutesThenRestores() {
		RoomManager rm = Play.Level();
		// Setting the music pref to 7 is expected to come back as a source volume of 0.7 once the
		// event ends.
		PlayerPrefs.SetInt("MusicVolume", 7);
		float light = rm.roomLight.intensity;
		Started("EventDimLights", rm);
		Assert.Equal(0.1f, rm.roomLight.intensity);
		Assert.Equal(0, rm.audioSourceMusic.volume);
		RunOut(rm, 20);
		Assert.Equal(light, rm.roomLight.intensity);
		Assert.Equal(0.7f, rm.audioSourceMusic.volume, 3);
	}

	[Fact]
	public void DiscoLightsColoursTheLightUntilTheFlashyOptionStopsIt() {
		RoomManager rm = Play.Level();
		Color colour = rm.roomLight.color;
		Light room = rm.roomLight;
		Started("EventDiscoLights", rm);
		// Single also checks that the event made exactly one TempLight.
		Light helper = Play.All<Light>(true).Single(l => l.name == "TempLight");
		Assert.Equal(0.3f, helper.intensity);
		Assert.Equal(colour, helper.color);
		Assert.NotNull(room.cookie);
		Assert.Equal(1.5f, room.intensity);
		Play.Seconds(1.5f);
		Assert.NotEqual(colour, room.color);
		// Turning on FlashyEffects must end the event within 1.1 s, long before its own length
		// runs out. The light's colour is then compared channel by channel to 3 places, without
		// alpha.
		PlayerPrefs.SetInt("FlashyEffects", 1);
		Play.Seconds(1.1f);
		Assert.False(rm.inEvent);
		Assert.Null(room.cookie);
		Assert.Equal(colour.r, room.color.r, 3); Assert.Equal(colour.g, room.color.g, 3); Assert.Equal(colour.b, room.color.b, 3);
		Assert.DoesNotContain(Play.All<Light>(true), l => l.name == "TempLight");
		Play.NoErrors();
	}

	[Fact]
	public void GravityEventLowersGravityThenRestores() {
		RoomManager rm = Started("EventGravity");
		Assert.Equal(new Vector3(0, -1.622f, 0), Physics.gravity);
		RunOut(rm, 20);
		Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
	}

	// The cat catches a target by swatting it
	[Fact]
	public void LaserPointerTargetsCaughtInOrderGiveATreasureBoxAndEndTheEvent() {
		RoomManager rm = Play.Level();
		Application.isEditor = true;
		// KeyCode.U starts the laser pointer event directly, without reordering the event queue.
		Play.Key(KeyCode.U);
		Assert.True(rm.inEvent);
		LaserPointerEvent lp = Play.All<LaserPointerEvent>(true).Single();
		List<SwitchLaserTarget> targets = Play.All<SwitchLaserTarget>(true);
		Assert.Equal(3, targets.Count);
		Bounds room = LevelManager.currRoomTransform.Find("Trigger").GetComponent<Collider>().bounds;
		// Each target's height is replaced by the room's centre height, so only its placement
		// across the floor has to lie inside the Trigger bounds.
		Assert.All(targets, t => Assert.True(room.Contains(new Vector3(t.transform.position.x, room.center.y, t.transform.position.z))));
		// A paw on a target that is not the current one changes nothing
		SwitchLaserTarget other = targets.First(t => t.gameObject != lp.currTarget);
		Play.Swat(other.transform);
		Assert.NotEqual(other.gameObject, lp.currTarget);
		List<GameObject> caught = new List<GameObject>();
		// The count limit stops the loop after three swats even if a target is never cleared, so a
		// broken catch fails the asserts instead of hanging.
		while(rm.inEvent && caught.Count < 3) {
			GameObject cur = lp.currTarget;
			Assert.Contains(Play.All<UIIndicator>(true), i => i.target == cur.transform);
			caught.Add(cur);
			Play.Swat(cur.transform);
		}
		// Three distinct targets show that each catch moved currTarget to a new one.
		Assert.Equal(3, caught.Distinct().Count());
		Assert.False(rm.inEvent);
		Assert.Equal(1, GameManager.saveData.statInts["LaserPointersCaught"]);
		Assert.Single(EngineHost.Objects, RewardBox);
		Assert.Empty(Play.All<SwitchLaserTarget>(true));
		Assert.DoesNotContain(Play.All<UIIndicator>(true), i => caught.Any(c => i.target == c.transform));
		Play.NoErrors();
	}

	[Fact]
	public void RandomHighValueObjectDoublesTheMultiplierOnTheHUDThenRestores() {
		RoomManager rm = Play.Level();
		GameMode gm = LevelManager.currGameMode;
		string obj = gm.highValObj;
		int mult = gm.valMultiplier;
		// The pool is copied before the event starts, so the check that the new object comes from
		// it uses the values the game mode had before.
		List<string> pool = new List<string>(gm.valObjs);
		Started("EventRandHiVal", rm);
		Assert.Contains(gm.highValObj, pool);
		Assert.Equal(2 * mult, gm.valMultiplier);
		Assert.Equal(gm.highValObj, rm.playerUI.highValObjSpr.spriteName);
		// The HUD shows the doubled multiplier in n0 format after "= ". For example, a multiplier
		// of 5 reads "= 10" during the event and "= 5" afterwards.
		Assert.Equal("= " + (2 * mult).ToString("n0"), rm.playerUI.highValObjPts.text);
		RunOut(rm, 20);
		Assert.Equal(obj, gm.highValObj);
		Assert.Equal(mult, gm.valMultiplier);
		Assert.Equal(obj, rm.playerUI.highValObjSpr.spriteName);
		Assert.Equal("= " + mult.ToString("n0"), rm.playerUI.highValObjPts.text);
	}

	// The mouse starts where the cat stands: the idle paw catches nothing, a swat does
	[Fact]
	public void SpawnedMouseRunsWithAnIndicatorAndCatchingItEndsTheEvent() {
		RoomManager rm = Play.Level();
		Started("EventSpawnMouse", rm);
		MouseScript mouse = Play.All<MouseScript>(true).Single();
		Bounds room = LevelManager.currRoomTransform.Find("Trigger").GetComponent<Collider>().bounds;
		Assert.True(room.Contains(mouse.transform.position));
		UIIndicator ind = Play.All<UIIndicator>(true).Single(i => i.target == mouse.transform);
		Assert.Equal("!", ind.GetComponent<UILabel>().text);
		Vector3 start = mouse.transform.position;
		// A second of play must move the mouse away from its start while the event is still
		// running.
		Play.Seconds(1);
		Assert.NotEqual(start, mouse.transform.position);
		Assert.True(rm.inEvent);
		Play.Swat(mouse.transform);
		Assert.False(rm.inEvent);
		Assert.Equal(1, GameManager.saveData.statInts["MiceCaught"]);
		Assert.Single(EngineHost.Objects, RewardBox);
		Assert.Empty(Play.All<MouseScript>(true));
		Assert.Empty(Play.All<SpawnObjEvent>(true));
		// The indicator's GameObject itself has to be gone from the scene, not merely retargeted.
		Assert.DoesNotContain(ind.gameObject, EngineHost.Objects);
		Play.NoErrors();
	}
}
