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
    }
}
