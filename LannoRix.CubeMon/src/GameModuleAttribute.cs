using System;

namespace LannoRix.CubeMon
{
    /// <summary>
    /// Applies only to classes; marks a game module with the game's name and version, so a host can
    /// find the modules and tell them apart.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GameModuleAttribute : Attribute
    {
        public string Name;

        public string Version;

        public GameModuleAttribute(string name, string version)
        {
            this.Name = name;
            this.Version = version;
        }
    }
}
