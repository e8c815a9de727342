using System;
using UnityEngine;

// The start: does Unity's part for the game's first scene (Init) and no more.
// Unity would load the Init scene, whose "UI Root" carries MainGameRoot; here the host builds that object when the
// engine stand-in loads the level, runs the player loop for a while, then quits the way Unity does (OnApplicationQuit).
// Settings: UNITY_PERSISTENT_DATA_PATH (the player's files), LOM_SERVER (host:port of the game server).
public static class UnityHost
{
	public static void Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		Begin();
		RunFrames(frames, 1f / 30f);
		End();
	}

	// Unity loads the first scene.
	public static void Begin()
	{
		PlayerLoopHost.LevelLoaded += OnLevelLoaded;
		PlayerLoopHost.LoadLevelNow("Init");
	}

	public static void RunFrames(int frames, float deltaTime)
	{
		for (int i = 0; i < frames && !PlayerLoopHost.QuitRequested; ++i)
		{
			PlayerLoopHost.RunFrame(deltaTime);
		}
	}

	// The application quits: OnApplicationQuit, then every object goes.
	public static void End()
	{
		PlayerLoopHost.Quit();
		PlayerLoopHost.LevelLoaded -= OnLevelLoaded;
	}

	// The Init scene: "UI Root" with its camera and MainGameRoot.
	static void OnLevelLoaded(string level)
	{
		if (level != "Init")
		{
			return;
		}
		GameObject root = new GameObject("UI Root");
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		root.AddComponent<MainGameRoot>();
	}
}
