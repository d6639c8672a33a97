using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace Tests.Game
{
    // Scenes loaded in this process write to the console, so their tests run alone.
    [CollectionDefinition("Scene", DisableParallelization = true)]
    public class SceneCollection { }

    /// <summary>
    /// Runs the host program (example/Game) in a child process with a command script and returns what it printed.
    /// </summary>
    public static class GameHost
    {
        public const string Hud = "CanvasManager/BottomLevel/HomeGameUI/HUD/";
        public const string Dialog = "CanvasManager/TopLevel/CustomDialogAdAddUI/ContentParent/Contents/";

        public static string Run(string script, bool japanese = false)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["LANG"] = info.Environment["LC_ALL"] = japanese ? "ja_JP.UTF-8" : "en_US.UTF-8";
            using var process = Process.Start(info);
            process.StandardInput.Write(script);
            process.StandardInput.Close();
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output + error.Result);
            return output;
        }

        /// <summary>
        /// The lines printed after the last (or first) command that starts with marker (a marker ending in a new line
        /// matches that command only).
        /// </summary>
        public static string[] After(string output, string marker, bool first = false)
        {
            int at = first ? output.IndexOf("> " + marker, StringComparison.Ordinal) : output.LastIndexOf("> " + marker, StringComparison.Ordinal);
            return output.Substring(at).Split('\n').Skip(1).TakeWhile(line => !line.StartsWith("> ")).ToArray();
        }
    }

    /// <summary>
    /// A fresh copy of the game (stand-in, game and host) loaded in this process with its own static state, so that a
    /// test can make its own calls between host commands.
    /// </summary>
    public sealed class Scene
    {
        private sealed class Context : AssemblyLoadContext
        {
            public Context() : base(true) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return name.Name is "Stubs" or "Solleren" or "Game" ? LoadFromAssemblyPath(path) : null;
            }
        }

        private readonly Context context = new Context();

        public Scene(bool japanese = false)
        {
            Culture = new CultureInfo(japanese ? "ja-JP" : "en-US");
        }

        private CultureInfo Culture { get; }

        public Type Type(string name)
        {
            foreach (string assembly in new[] { "Solleren", "Stubs", "Game" })
            {
                Type type = context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new ArgumentException(name);
        }

        public object Enum(string type, string name) => System.Enum.Parse(Type(type), name);

        /// <summary>
        /// Calls a method, or gets (no argument) or sets (one argument) a property or field, of a type named by a
        /// string (static) or of an object.
        /// </summary>
        public object Call(object target, string member, params object[] args)
        {
            Type type = target as Type ?? (target is string name ? Type(name) : target.GetType());
            object instance = target is string || target is Type ? null : target;
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length);
            if (method != null)
            {
                return method.Invoke(instance, args);
            }
            PropertyInfo property = type.GetProperty(member, flags);
            FieldInfo field = type.GetField(member, flags);
            if (args.Length == 1)
            {
                if (property != null) property.SetValue(instance, args[0]); else field.SetValue(instance, args[0]);
                return null;
            }
            return property != null ? property.GetValue(instance) : field.GetValue(instance);
        }

        public string Start() => Capture(() => Call("Game.Program", "Start"));

        public string Play(string script) => Capture(() => Call("Game.Program", "Play", new StringReader(script)));

        private string Capture(Action action)
        {
            var (output, culture) = (Console.Out, CultureInfo.CurrentUICulture);
            var writer = new StringWriter();
            Console.SetOut(writer);
            CultureInfo.CurrentUICulture = Culture;
            try { action(); }
            catch (TargetInvocationException exception) { throw exception.InnerException; }
            finally { Console.SetOut(output); CultureInfo.CurrentUICulture = culture; }
            return writer.ToString();
        }
    }
}
