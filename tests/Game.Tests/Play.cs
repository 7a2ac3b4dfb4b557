using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the player on a fresh save folder, driven by the player's own commands; what it
    /// prints is kept.
    /// </summary>
    public sealed class Play : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public Player.Game Game { get; private set; }

        public Play(string scene = "Home", Action<Play> beforeStart = null)
        {
            Directory.CreateDirectory(SaveDir);
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
            Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "1");
            Console.SetOut(output);
            beforeStart?.Invoke(this);
            Game = new Player.Game(scene);
        }

        /// <summary>
        /// Runs the commands, one a line, and returns what they printed.
        /// </summary>
        public string Do(params string[] commands)
        {
            var start = output.GetStringBuilder().Length;
            foreach (var command in commands) Game.Execute(command);
            return output.ToString().Substring(start);
        }

        /// <summary>
        /// Writes a save where these flags of the section are set, as an earlier play would have.
        /// </summary>
        public void Seed(string section, params string[] keys)
        {
            EscapeSystem.SaveDataUtility.Load();
            foreach (var key in keys) EscapeSystem.SaveDataUtility.SetBool(section, key, true);
            EscapeSystem.SaveDataUtility.Flush();
        }

        /// <summary>
        /// Runs a script of commands joined with ';'.
        /// </summary>
        public string Script(string script)
        {
            return Do(script.Split(';'));
        }

        /// <summary>
        /// Plays a script file of Scripts/, one command a line, as a player would type it.
        /// </summary>
        public string File(string name)
        {
            return Do(Lines(name));
        }

        /// <summary>
        /// The lines of a script file of Scripts/, for a test that plays part of it.
        /// </summary>
        public static string[] Lines(string name)
        {
            return System.IO.File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Scripts", name));
        }

        public string Printed { get { return output.ToString(); } }

        public void Dispose()
        {
            Console.SetOut(console);
            try { Directory.Delete(SaveDir, true); } catch (IOException) { }
        }
    }
}
