using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a save folder of its own, and plays it by typed commands.
static class Game {

	public static string save_dir;

	public static void Start (string json = null, bool keep_save = false) {
		if (!keep_save) {
			save_dir = Path.Combine(Path.GetTempPath(), "yoyo-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(save_dir);
		}
		if (json != null) File.WriteAllText(Path.Combine(save_dir, "profile.json"), json);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", save_dir);
		Directory.CreateDirectory("/sdcard");
		// The game's own statics live as long as the process, which a real run never outlives.
		Util.time_scale = 1;
		Util.SetPause(false);
		foreach (var f in new[] { "store_controller", "store_extension_provider" })
			typeof(IAPHandler).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		EngineHost.Reset();
		UnityEngine.Random.InitState(1);
		Scenes.BuildStartup();
		Program.Run(3);
	}

	public static void Do (params string[] lines) {
		foreach (var line in lines) Program.Do(line);
	}

	public static string Text (string name) => GameObject.Find(name).GetComponentInChildren<UnityEngine.UI.Text>().text;

	public static string Scene => GameObject.FindWithTag("scene_root")?.name;

	public static JsonElement Saved => JsonDocument.Parse(File.ReadAllText(Path.Combine(save_dir, "profile.json"))).RootElement;

	// A saved profile: the tutorial done, BASIC unlocked and equipped, with this much gold.
	public static string Veteran (int gold = 200) =>
		"{\"unlocked_yoyo_ids\":[" + (int)YoyoID.BASIC + "],\"guid\":\"g\",\"equipped_yoyo_id\":" + (int)YoyoID.BASIC +
		",\"gold\":" + gold + ",\"is_bg_music_enabled\":true,\"is_sfx_enabled\":true,\"master_volume\":1,\"last_tut_step\":4}";
}
