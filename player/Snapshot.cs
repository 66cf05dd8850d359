/*
 * Captures what a player can observe at one moment and prints it, either whole or as the changes
 * since an earlier capture. Take reads the UI states, the active containers, the visible
 * tappables, labels and debug rows, the animation and log counts, and the saved files. Print
 * compares each of these with the capture passed as before. Played and Log keep only counts, so
 * Print reads the new entries back from the live lists, which must only have grown since that
 * earlier Take. With before null, Print gives the full state but no animations, log lines or
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.UI;
using Game.UI.Elements;
using PelviVio.Shared;
using UnityEngine;

namespace Player
{
    /// <summary>What a person sees and what left the device at one moment; two of them give what changed.</summary>
    class Snapshot
    {
        /// <summary>
        /// Loading holds LoadingThrobber's text while the LoadingThrobber container is active, and
        /// null otherwise; Print shows null as "loading: off".
        /// </summary>
        public string Main, Help, Redeem, Error, Loading;
        public List<string> Shown = new List<string>();
        public List<string> Tappable = new List<string>();
        public Dictionary<string, string> Labels = new Dictionary<string, string>();
        public List<string> Debug = new List<string>();
        /// <summary>
        /// Keyed by the Animation component itself, so a later Take matches counts only for the
        /// same component; the value is how many entries its StandInPlayed held.
        /// </summary>
        public Dictionary<Animation, int> Played = new Dictionary<Animation, int>();
        public int Log;
        public HashSet<string> Files = new HashSet<string>();

        public static Snapshot Take(GameScene scene)
        {
            var s = new Snapshot
            {
                Main = GameUIState.CurrentMainState.ToString(),
                Help = GameUIState.CurrentHelpState.ToString(),
                Redeem = GameUIState.CurrentRedeemState.ToString(),
                Error = GameUIState.CurrentErrorState.ToString(),
                Loading = scene.Containers["LoadingThrobber"].activeInHierarchy ? LoadingThrobber.LoadingText : null,
                Log = StandInEngine.Log.Count,
            };
            // activeInHierarchy counts a container under an inactive parent as hidden, even when
            // the container itself is active.
            s.Shown = scene.Containers.Where(c => c.Value.activeInHierarchy).Select(c => c.Key).ToList();

            var visible = Session.Visible().ToList();
            s.Tappable = visible.Where(IsTappable).Select(go => go.name).ToList();

            // Labels by their place under the UI; a row of same-named labels (the wheel's) reads as one.
            foreach (var group in visible.Select(go => go.GetComponent<UILabel>())
                                         .Where(l => l != null && l.transform.parent.GetComponent<DebugOptionBehaviour>() == null)
                                         .GroupBy(l => Path(l.transform)))
                s.Labels[group.Key] = string.Join(" | ", group.Select(l => l.text));

            // What each character has played so far (its Animation's record).
            foreach (var animation in StandInEngine.GameObjects.Select(go => go.GetComponent<Animation>()).Where(a => a != null))
                s.Played[animation] = animation.StandInPlayed.Count;

            // Rows are numbered from 1 over visible options only, so hiding one option renumbers
            // those after it.
            int row = 0;
            foreach (var option in visible.Select(go => go.GetComponent<DebugOptionBehaviour>()).Where(o => o != null))
            {
                row++;
                var boxes = option.GetComponentsInChildren<UICheckbox>();
                // The title is the first UILabel under the option, and the checkboxes follow in
                // child order: a second row titled X, with A checked and B not, gives "#2 X: A[x]
                // B[ ]".
                s.Debug.Add(string.Format("#{0} {1}: {2}", row, option.GetComponentsInChildren<UILabel>()[0].text,
                    string.Join(" ", boxes.Select(b => b.name + (b.isChecked ? "[x]" : "[ ]")))));
            }

            var dir = Application.persistentDataPath;
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                    s.Files.Add(System.IO.Path.GetRelativePath(dir, file));
            return s;
        }

        static bool IsTappable(GameObject go)
        {
            return go.GetComponent<EventButton>() != null || go.GetComponent<ContainerPrize>() != null || go.GetComponent<DebugButton>() != null ||
                   go.GetComponent<EcardDressItem>() != null || go.GetComponent<UIInput>() != null;
        }

        /// <summary>
        /// Builds the grouping key for labels from parent names, root first, stopping before the
        /// nearest UIPanel or UIRoot, which is left out: Title under Header under a panel gives
        /// "Header/Title".
        /// </summary>
        static string Path(Transform t)
        {
            var names = new List<string>();
            for (; t != null && t.GetComponent<UIPanel>() == null && t.GetComponent<UIRoot>() == null; t = t.parent)
                names.Insert(0, t.name);
            return string.Join("/", names);
        }

        /// <summary>A log line cut to its first line and 200 characters.</summary>
        public static string Short(string line)
        {
            int end = line.IndexOf('\n');
            string first = end < 0 ? line : line.Substring(0, end).TrimEnd('\r');
            // A first line over 200 characters is cut and gets "..."; otherwise " ..." marks that
            // more lines followed. "abc\r\ndef" gives "abc ...", and a one-line text of 250
            // characters gives its first 200 plus "...".
            return first.Length > 200 ? first.Substring(0, 200) + "..." : end < 0 ? first : first + " ...";
        }

        /// <summary>Prints this snapshot, or only what differs from the one before.</summary>
        public void Print(TextWriter o, Snapshot before)
        {
            // With no earlier snapshot this prints the value; otherwise it prints only a change,
            // as "main: A -> B".
            Action<string, string, string> state = (channel, was, now) =>
            {
                if (before == null) o.WriteLine("{0}: {1}", channel, now);
                else if (was != now) o.WriteLine("{0}: {1} -> {2}", channel, was, now);
            };
            state("main", before?.Main, Main);
            state("help", before?.Help, Help);
            state("redeem", before?.Redeem, Redeem);
            state("error", before?.Error, Error);
            if (before == null || before.Loading != Loading)
                o.WriteLine(Loading == null ? "loading: off" : "loading: " + Loading);

            if (before == null)
                o.WriteLine("shown: " + string.Join(" ", Shown));
            else
            {
                // Except is a set difference, so a key listed twice shows once, and each line
                // keeps the order of the list it comes from.
                var shown = Shown.Except(before.Shown).ToList();
                var hidden = before.Shown.Except(Shown).ToList();
                if (shown.Count > 0) o.WriteLine("shown: " + string.Join(" ", shown));
                if (hidden.Count > 0) o.WriteLine("hidden: " + string.Join(" ", hidden));
            }
            if (before == null || !before.Tappable.SequenceEqual(Tappable))
                o.WriteLine("buttons: " + string.Join(" ", Tappable));

            foreach (var label in Labels)
            {
                string was;
                // Prints new keys and changed texts. After the first snapshot a change to empty
                // text is skipped, and labels that vanished are never reported.
                if (before == null || !before.Labels.TryGetValue(label.Key, out was) || was != label.Value)
                    if (before == null || label.Value.Length > 0)
                        o.WriteLine("label {0}: {1}", label.Key, label.Value);
            }
            // What the characters on the coaster in view played (the others are not rendered).
            if (before != null)
                foreach (var played in Played.Where(p => p.Key.GetComponent<Renderer>().enabled))
                {
                    int was;
                    // An Animation absent from the earlier snapshot reads as 0 played, so its
                    // whole record prints.
                    before.Played.TryGetValue(played.Key, out was);
                    if (played.Value > was)
                        o.WriteLine("anim {0}: {1}", played.Key.name, string.Join(", ", played.Key.StandInPlayed.Skip(was).Take(played.Value - was)));
                }
            if (before == null || !before.Debug.SequenceEqual(Debug))
                foreach (var line in Debug)
                    o.WriteLine("debug option " + line);

            var log = StandInEngine.Log;
            // Without an earlier snapshot the loop starts at Log and prints nothing; with
            // before.Log 3 and Log 5 it prints entries 3 and 4 of the live log.
            for (int i = before == null ? Log : before.Log; i < Log; i++)
                o.WriteLine("log: " + Short(log[i]));
            // Mails, posts and opened URLs are printed by their stand-ins as they happen.
            if (before != null)
                foreach (var file in Files.Except(before.Files).OrderBy(f => f))
                    o.WriteLine("file: " + file);
        }
    }
}
