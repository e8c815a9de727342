/*
 * Runs before any test and fills in the server address and the player data folder only when they
 * are unset. Tests that set their own values keep them, and the rest never touch the hard-coded
 * address or the shared default folder.
 */
using System;
using System.Runtime.CompilerServices;

// 測試只連本機: 沒有設定 LOM_SERVER 的測試也不會連到程式裡寫死的位址 (Settings.IP)
static class TestSettings
{
    [ModuleInitializer]
    internal static void PointAtThisMachine()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LOM_SERVER")))
            Environment.SetEnvironmentVariable("LOM_SERVER", "127.0.0.1:9");
        // 玩家的檔案 (persistentDataPath): 沒有自己資料夾的測試用這次執行的資料夾, 不用機器上共用的預設資料夾 (同時執行的測試會互相改動)
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lom-tests-" + Guid.NewGuid().ToString("N")));
    }
}
