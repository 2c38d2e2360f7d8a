// Plain stand-in for the BepInEx mod loader's plug-in types and logging: only what src/ calls.
// The logger writes each line with its level and the plug-in's name to the console.
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) => Name = name;
        public string Name { get; }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin() => Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel { Info }

    public class ManualLogSource
    {
        private readonly string sourceName;
        public ManualLogSource(string sourceName) => this.sourceName = sourceName;
        public void Log(LogLevel level, object data) => Console.WriteLine($"[{level}: {sourceName}] {data}");
        public void LogInfo(object data) => Log(LogLevel.Info, data);
    }
}
