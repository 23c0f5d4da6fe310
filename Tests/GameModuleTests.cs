/*
 * Checks that the Cube and ActionCube assemblies hold exactly four types marked as game modules
 * and that each one can be created as an IGame.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace LannoRix.CubeMon.Tests
{
    public class GameModuleTests
    {
        [Fact]
        public void ModulesAreCubeAndTheThreeActionCubeVersions()
        {
            var modules = new[] { typeof(Games.Cube.Game).Assembly, typeof(Games.ActionCube.Game).Assembly }
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.GetCustomAttribute<GameModuleAttribute>() != null).ToList();

            // Ordinal ordering puts every "ActionCube" entry before "Cube", because 'A' sorts
            // before 'C'.
            Assert.Equal(new[] { "ActionCube v0.92", "ActionCube v0.93", "ActionCube v0.94", "Cube 2005_08_29" },
                modules.Select(type => type.GetCustomAttribute<GameModuleAttribute>())
                    .Select(module => module.Name + " " + module.Version).OrderBy(text => text, StringComparer.Ordinal));
            foreach (Type type in modules)
                Assert.IsAssignableFrom<IGame>(Activator.CreateInstance(type));
        }
    }
}
