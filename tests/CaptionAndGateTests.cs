/*
 * Checks that the game-over caption chosen for a ratio is one listed under the expected key of the
 * caption file, even with Windows line ends, blank lines and a comma decimal culture, and that the
 * parental gate accepts only a birth year giving a grown-up age, then clears its field, hides its
 * canvas and slides its panel out.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CaptionCollectionTests : GameTest
    {
        /// <summary>
        /// Finds the caption file beside the test assembly's location on disk, so both tests read
        /// and briefly rewrite the same file.
        /// </summary>
        static readonly string CaptionFile = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CaptionCollection).Assembly.CodeBase).LocalPath), "Resources/TextResources/GameOverCaptions.txt");

        static string[] Captions(string key)
        {
            // Keeps lines containing '=', compares the trimmed text before the first '=' with the
            // key and returns the trimmed text after it; for the line "0.3 = x" and key "0.3" this
            // gives "x".
            return File.ReadAllLines(CaptionFile).Where(l => l.Contains("=") && l.Split('=')[0].Trim() == key).Select(l => l.Split('=')[1].Trim()).ToArray();
        }

        /// <summary>
        /// A ratio between two keys takes the lower key, so 0.45 falls under 0.3, and a ratio of
        /// exactly 1 takes the key just below it.
        /// </summary>
        [Theory]
        [InlineData(0.45f, "0.3")]   // inside a range: the lower key's captions
        [InlineData(2f, "1.5")]      // past the last key
        [InlineData(1f, "0.9")]      // exactly 1: the key below 1
        [InlineData(0.6f, "0.6")]    // exactly a key
        public void ShippedCaptionsParseAndAreChosenByRatio(float ratio, string key)
        {
            Start();
            Assert.Contains(new CaptionCollection().ReturnCaption(ratio), Captions(key));
        }

        [Fact]
        public void CaptionsParseWithWindowsLineEndsBlankLinesAndACommaDecimalCulture()
        {
            Start();
            var shipped = File.ReadAllText(CaptionFile);
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Each newline becomes CR LF CR LF, so every line ends the Windows way and is
                // followed by a blank line.
                File.WriteAllText(CaptionFile, shipped.Replace("\n", "\r\n\r\n"));
                // German culture writes 0.3 as 0,3, so parsing the keys with the current culture
                // would fail.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Contains(new CaptionCollection().ReturnCaption(0.45f), Captions("0.3"));
            }
            finally
            {
                // Restores the file and the culture even when the assertion fails, so later tests
                // see the shipped captions.
                File.WriteAllText(CaptionFile, shipped);
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    public class ParentalGateTests : GameTest
    {
        [Theory]
        [InlineData("30", true)]
        [InlineData("10", false)]
        [InlineData("200", false)]
        [InlineData("letters", false)]
        public void CheckAgeAcceptsOnlyGrownUpsThenClearsAndHides(string age, bool accepted)
        {
            Start();
            Do("wait 0.1");
            var gate = Find<ParentalGate>();
            int accepts = 0, declines = 0;
            gate.AcceptedCallbackEvent += () => accepts++;
            gate.DeclinedCallbackEvent += () => declines++;
            gate.Activate();
            // Types the current year minus the age as a birth year, so "30" types a year thirty
            // back; "letters" types a word instead of a number.
            Do("wait 0.5", "type InputField " + (age == "letters" ? "nineteen" : (DateTime.Now.Year - int.Parse(age)).ToString()), "click OkButton");
            Assert.Equal(accepted ? 1 : 0, accepts);
            Assert.Equal(accepted ? 0 : 1, declines);
            // After the gate's slide-out time the field is empty, the canvas off and the panel
            // back at y -270, whatever the answer was.
            Do("wait 0.4");
            Assert.Equal("", Named("InputField").GetComponent<UnityEngine.UI.InputField>().text);
            Assert.False(gate.GetComponent<Canvas>().enabled);
            Assert.Equal(new Vector2(0, -270), ((RectTransform)Named("Panel").transform).anchoredPosition);
        }
    
        // Closing the gate declines.
        [Fact]
        public void ClosingTheGateDeclinesAndSlidesItOut()
        {
            Start();
            // The three-second wait lets the splash finish before the About button opens the gate;
            // a year is typed but closing comes first.
            Do("wait 3", "click AboutButton", "wait 0.4", "type InputField 1990", "click CloseButton");
            Assert.Contains("Declined", Said);
            // Once the gate has closed, the OK button no longer accepts, so the About page is
            // never shown.
            Do("wait 0.4", "click OkButton");
            Assert.False(Named("ParentalGate").GetComponent<Canvas>().enabled);
            Assert.DoesNotContain("[web] AboutPageObj: shown", Said);
        }
    }
}
