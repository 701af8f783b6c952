using UnityEngine;
using Xunit;
public class ScratchIssue5Tmp {
	[Fact]
	public void Everything() {
		RoomManager rm = Play.Level();
		Play.Key(KeyCode.Escape);
		Play.Click(rm.playerUI.optionsButton);
		Assert.True(rm.playerUI.optionsPanelDesktop.activeSelf);
		Assert.False(rm.playerUI.pauseButtons.activeSelf);
		PlayerPrefs.SetInt("MusicVolume", 3);
		var op = rm.playerUI.optionsPanelDesktop.GetComponent<OptionsPanel>();
		op.SetOption("MusicVolume", 4);
		Assert.Equal(0.4f, rm.audioSourceMusic.volume, 3);
		Play.Click(GameObject.Find("OptionsBackButton"));
		Assert.False(rm.playerUI.optionsPanelDesktop.activeSelf);
		Assert.True(rm.playerUI.pauseButtons.activeSelf);
		Play.Click(rm.playerUI.bugButton);
		Play.Click(rm.playerUI.feedbackButton);
		Assert.Equal(2, Application.openedUrls.Count);
		bool fs = Screen.fullScreen;
		Play.Key(KeyCode.F11);
		Assert.NotEqual(fs, Screen.fullScreen);
		Play.Key(KeyCode.F11);
		Assert.Equal(fs, Screen.fullScreen);
		Play.Click(rm.playerUI.resumeButton);
		Assert.Equal(GameStates.MAIN, rm.currGameState);
		Play.NoErrors();
		rm.RestartClicked();
		Play.Frames(2);
		Assert.Equal("ProceduralGeneration", Application.loadedLevelName);
		for(int i = 0; i < 500 && !LevelManager.roomManager.initialized; i++) Play.Frames(1);
		Assert.True(LevelManager.roomManager.initialized);
		Assert.NotSame(rm, LevelManager.roomManager);
		Play.NoErrors();
		LevelManager.roomManager.ReplayClicked();
		Play.Frames(2);
		for(int i = 0; i < 500 && !LevelManager.roomManager.initialized; i++) Play.Frames(1);
		Assert.True(LevelManager.roomManager.initialized);
		Play.NoErrors();
	}
}
