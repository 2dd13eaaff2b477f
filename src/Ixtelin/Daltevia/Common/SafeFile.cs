/*
 * Writes text, bytes or lines by first writing a sibling file named with a suffix from getString,
 * then deleting the target and moving the new file into its place.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SmartAssembly.Delegates;
using SmartAssembly.HouseOfCards;

namespace Ixtelin.Daltevia.Common
{
    public static class SafeFile
    {
        [NonSerialized]
        internal static GetString getString;

        /// <summary>
        /// Sets up getString before any write method runs, so each one can build the suffix.
        /// </summary>
        static SafeFile()
        {
            SmartAssembly.HouseOfCards.Strings.CreateGetStringDelegate(typeof(SafeFile));
        }

        public static void WriteAllText(string filename, string text)
        {
            var tempFilename = filename + getString(0x13d8);
            File.WriteAllText(tempFilename, text);
            // The delete comes before the move because File.Move throws if the destination already
            // exists.
            File.Delete(filename);
            File.Move(tempFilename, filename);
        }

        public static void WriteAllBytes(string filename, byte[] bytes)
        {
            var tempFilename = filename + getString(0x13d8);
            File.WriteAllBytes(tempFilename, bytes);
            File.Delete(filename);
            File.Move(tempFilename, filename);
        }

        public static void WriteAllLines(string filename, IEnumerable<string> lines)
        {
            var tempFilename = filename + getString(0x13d8);
            File.WriteAllLines(tempFilename, lines);
            File.Delete(filename);
            File.Move(tempFilename, filename);
        }

    }
}
