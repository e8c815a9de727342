/*
 * Points the player data folder at a fresh temp directory and the server at the local machine,
 * then drives UnityHost through start, frames and end. It checks that the Init scene, the server
 * and the player objects exist while running, and that quitting closes the server and writes
 * PlayerSettings.txt.
 */
using System;
using System.IO;
using UnityEngine;

// 程式的起點: examples/UnityHost 代替 Unity 載入 Init 場景, 跑一段 player loop 後結束
public class StartTests
{
    [Fact]
    public void TheStartInitialisesTheGameAndSavesThePlayerSettingsOnQuit()
    {
        string dir = Path.Combine(Path.GetTempPath(), "lom-start-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Environment.SetEnvironmentVariable("LOM_SERVER", "127.0.0.1:9");
        PlayerLoopHost.Reset();
        try
        {
            UnityHost.Begin();
            // Thirty frames of 1/30 s each simulate one second of play.
            UnityHost.RunFrames(30, 1f / 30f);

            Assert.Equal("Init", Application.loadedLevelName);
            Assert.NotNull(ServerFactory.GetServer());
            Assert.NotNull(MainGameRoot.s_playerSettings);
            Assert.NotNull(MainGameRoot.s_playerData);

            UnityHost.End();
            Assert.True(MainGameRoot.s_quiting);
            Assert.Null(ServerFactory.GetServer());
            Assert.True(File.Exists(Path.Combine(dir, "PlayerSettings.txt")));
        }
        finally
        {
            // Reset again so later tests start from an empty player loop.
            PlayerLoopHost.Reset();
            Directory.Delete(dir, true);
        }
    }
}
