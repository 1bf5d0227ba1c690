/*
 * Scans the source tree for every resource key that the code names and checks it against the x:Key
 * entries of the shipped XAML dictionaries, for language strings and for styles. The source is
 * found by walking up from the test binary to the folder holding PredatorSense.sln. Only the 96
 * DPI style dictionary is checked, and the last test ties the other DPI dictionaries to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace PredatorSense.Tests
{
    /// <summary>
    /// The windows look their strings and styles up by key at run time; a key missing from the
    /// shipped dictionaries throws or shows nothing. Every key that the code names must be there.
    /// </summary>
    public class ResourceKeyTests
    {
        /// <summary>
        /// The XAML namespace that carries the x:Key attribute.
        /// </summary>
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static string SourceDir()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            // If no ancestor folder holds the solution file, dir becomes null and the loop throws.
            while (!File.Exists(Path.Combine(dir.FullName, "PredatorSense.sln")))
                dir = dir.Parent;
            return Path.Combine(dir.FullName, "src");
        }

        private static HashSet<string> KeysUsed(string pattern)
        {
            // Only one alternative of a pattern captures, and a group that did not match has an
            // empty Value, so joining groups 1 and 2 yields the key from whichever one matched.
            return Directory.GetFiles(SourceDir(), "*.*", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), pattern).Select(m => m.Groups[1].Value + m.Groups[2].Value))
                .ToHashSet();
        }

        private static HashSet<string> KeysShipped(string dictionary)
        {
            // Collects the x:Key of every element, at any depth.
            return XDocument.Load(Path.Combine(SourceDir(), "PredatorSense", dictionary))
                .Descendants().Select(e => (string)e.Attribute(Xaml + "Key")).Where(k => k != null).ToHashSet();
        }

        [Fact]
        public void EveryLanguageKeyLookedUpIsInTheLanguageFile()
        {
            // Matches both forms: the indexer langRd["KEY"] in code and a XAML binding whose
            // Path=[KEY] follows langRd}.
            HashSet<string> used = KeysUsed(@"langRd\[""([^""]+)""\]|langRd\}, Path=\[([^\]]+)\]");
            // A regex that matched nothing would leave used empty and pass the Except check, so
            // one known key must be found.
            Assert.Contains("KUI_TAB_MACRO", used);
            Assert.Empty(used.Except(KeysShipped(Path.Combine("Language", "en-US.xaml"))));
        }

        [Fact]
        public void EveryResourceKeyLookedUpIsInTheStyleDictionary()
        {
            HashSet<string> used = KeysUsed(@"Resources\[""([^""]+)""\]");
            Assert.Contains("MetroListBoxItemStyle", used);
            Assert.Empty(used.Except(KeysShipped(Path.Combine("Style", "96", "PSStyle.xaml"))));
        }

        [Fact]
        public void TheOtherDpiStylesMergeThe96One()
        {
            foreach (string dpi in new[] { "120", "144", "192" })
            {
                XDocument doc = XDocument.Load(Path.Combine(SourceDir(), "PredatorSense", "Style", dpi, "PSStyle.xaml"));
                // The other DPI dictionaries must merge the 96 one through this pack URI, so the
                // key check above covers them as well.
                Assert.Contains(doc.Descendants(), e => (string)e.Attribute("Source") == "/PredatorSense;component/Style/96/PSStyle.xaml");
            }
        }
    }
}
