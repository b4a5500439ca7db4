// Engine client library part, written for the program: reads the corrective lens out of an
// engine profile name.
using System;
using System.Text.RegularExpressions;

namespace Tobii.EyeX.Interaction.Core
{
    public enum CorrectiveLens
    {
        None,
        Glasses,
        ContactLenses
    }

    public class CalibrationProfile
    {
        public CalibrationProfile(string name, CorrectiveLens correctiveLens)
        {
            Name = name;
            CorrectiveLens = correctiveLens;
        }

        public string Name { get; private set; }
        public CorrectiveLens CorrectiveLens { get; private set; }
    }

    public static class CalibrationProfileParser
    {
        private static readonly Regex NameWithLens = new Regex(@"^(.*) \((\w+)\)$");

        /// <summary>
        /// Splits "name (lens)", where lens names a corrective lens other than None, into the name
        /// and that lens; any other profile name is all name, with no lens.
        /// </summary>
        public static CalibrationProfile Parse(string profileName)
        {
            var match = NameWithLens.Match(profileName);
            var lens = match.Groups[2].Value;
            if (match.Success && lens != CorrectiveLens.None.ToString() && Enum.IsDefined(typeof(CorrectiveLens), lens))
            {
                return new CalibrationProfile(match.Groups[1].Value, (CorrectiveLens) Enum.Parse(typeof(CorrectiveLens), lens));
            }
            return new CalibrationProfile(profileName, CorrectiveLens.None);
        }
    }
}
