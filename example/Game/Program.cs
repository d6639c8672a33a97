/*
 * Reads a command script and drives the running scene with it: Start hands Host the assembly that
 * holds Solleren.GameScene and runs one frame, then Play echoes each command line and dispatches
 * on its first word to Host input calls, the dialog manager, Tap or Look. Tap and Find resolve
 * slash-separated object paths, with Find picking among same-named siblings. Look walks the canvas
 * tree through LookAt and PathOf and prints texts and buttons in the same path form that tap
 * accepts. Numbers are parsed in invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// The host: calls the stand-in's start, runs frames and plays one command a line from standard input
    /// (tap PATH [N], down/drag/up X Y on the Punikon pad, swipe DX DY, wait SECONDS, answer yes|no, pause, resume,
    /// look [PATH]). look prints what the screen would show, as text.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Path of the touch pad that down, drag and up target; CreateMappingCanvas builds
        /// PunikonManager under MappingCanvasManager, a root of its own outside CanvasManager.
        /// </summary>
        private const string PAD = "MappingCanvasManager/PunikonManager";

        public static void Main()
        {
            Start();
            Play(Console.In);
        }

        public static void Start()
        {
            Host.Start(typeof(Solleren.GameScene).Assembly);
            // The first command therefore sees the scene one frame after start, not straight after
            // it.
            Host.Frame();
        }

        public static void Play(TextReader input)
        {
            string line;
            // Input ends only at a null line; an empty line is skipped below and reading goes on.
            while ((line = input.ReadLine()) != null)
            {
                // Empty entries are removed, so runs of spaces between words are allowed, but only
                // the space character separates words.
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first word starts with # are neither echoed nor run.
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                // Echoing each command keeps the output readable as a transcript, with each
                // command followed by what it printed.
                Console.WriteLine("> " + line.Trim());
                // Only the second word is kept as argument; down, drag, up and swipe read their
                // two numbers from words themselves.
                string argument = words.Length > 1 ? words[1] : null;
                switch (words[0])
                {
                    // A third word selects the n-th same-named match through Find; without it
                    // GameObject.Find returns a single match.
                    case "tap": Tap(argument, words.Length > 2 ? int.Parse(words[2]) : 1); break;
                    case "down": Host.PointerDown(GameObject.Find(PAD), Point(words)); break;
                    case "drag": Host.Drag(GameObject.Find(PAD), Point(words)); break;
                    case "up": Host.PointerUp(GameObject.Find(PAD), Point(words)); break;
                    case "swipe": Host.Swipe(Point(words)); break;
                    case "wait": Host.Run(Number(argument)); break;
                    // Any argument other than the exact word yes, including none, answers no.
                    case "answer": DialogManager.Instance.Answer(argument == "yes"); break;
                    case "pause": Host.Pause(true); break;
                    case "resume": Host.Pause(false); break;
                    case "look": Look(argument); break;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
        }

        private static void Tap(string path, int n)
        {
            // A count of 1 uses GameObject.Find directly; any other count goes through the
            // clone-aware Find.
            GameObject target = n == 1 ? GameObject.Find(path) : Find(path, n);
            Button button = target == null ? null : target.GetComponent<Button>();
            // The checks run in order: no object or no Button, then not interactable, then zero
            // scale. Only a button passing all three has onClick invoked, without any pointer
            // event.
            if (button == null)
            {
                Console.WriteLine("no button at " + path);
            }
            else if (!button.interactable)
            {
                Console.WriteLine("refused: " + path + " is not interactable");
            }
            else if (button.transform.lossyScale.x == 0f || button.transform.lossyScale.y == 0f)
            {
                Console.WriteLine("refused: " + path + " is scaled to zero");
            }
            else
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// The n-th (from 1) of the objects that the path names, where same-named nodes stand side by side (clones).
        /// </summary>
        private static GameObject Find(string path, int n)
        {
            string[] names = path.Split('/');
            IEnumerable<Transform> found = new[] { GameObject.Find(names[0]).transform };
            foreach (string name in names.Skip(1))
            {
                // The query is lazy and is only evaluated by Skip and FirstOrDefault below;
                // foreach gives each pass its own name variable, so each filter keeps its own
                // segment. For a/b/c with two active b children each holding one c, the result
                // holds both c nodes, in child order.
                found = found.SelectMany(node => node.Cast<Transform>()).Where(child => child.name == name && child.gameObject.activeInHierarchy);
            }
            // n counts from 1, so n of 2 skips one match; a count past the last match gives null,
            // which Tap reports as no button.
            return found.Skip(n - 1).FirstOrDefault()?.gameObject;
        }

        private static void Look(string path)
        {
            // With no argument the whole CanvasManager tree is printed; an unknown path prints no
            // tree but the dialog and audio lines still follow.
            GameObject root = GameObject.Find(path ?? "CanvasManager");
            if (root != null)
            {
                LookAt(root.transform);
            }
            if (DialogManager.Instance.OpenDialogText != null)
            {
                Console.WriteLine("dialog: " + Escape(DialogManager.Instance.OpenDialogText));
            }
            // Every AudioSource that is playing a clip is listed, its volume rounded to at most
            // two decimals.
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                if (source.isPlaying && source.clip != null)
                {
                    Console.WriteLine("audio " + source.name + ": " + source.clip.name + " volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
                }
            }
        }

        private static void LookAt(Transform node)
        {
            // Returning here skips the whole inactive subtree, the same rule Find applies when
            // matching children.
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            Text text = node.GetComponent<Text>();
            // A disabled Text component is left out even when its object is active.
            if (text != null && text.enabled)
            {
                Console.WriteLine("text " + PathOf(node) + ": " + Escape(text.text));
            }
            Button button = node.GetComponent<Button>();
            if (button != null)
            {
                Console.WriteLine("button " + PathOf(node) + (button.interactable ? "" : " (not interactable)"));
            }
            foreach (Transform child in node)
            {
                LookAt(child);
            }
        }

        private static string PathOf(Transform node)
        {
            // Recursion from the node up to its scene root yields the full slash path, the form
            // that tap and look take.
            return node.parent == null ? node.name : PathOf(node.parent) + "/" + node.name;
        }

        private static string Escape(string text)
        {
            // Only newlines are escaped, so every printed text stays on one output line.
            return text.Replace("\n", "\\n");
        }

        private static Vector2 Point(string[] words)
        {
            // Needs at least three words: X is the second word and Y the third.
            return new Vector2(Number(words[1]), Number(words[2]));
        }

        private static float Number(string word)
        {
            // Invariant culture makes 0.5 parse the same whatever the machine's locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
