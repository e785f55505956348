/*
 * Builds random strings of the requested length from the characters of the given alphabet string,
 * drawing from one shared Random instance.
 */
using System;
using System.Text;
using SmartStore;

namespace Renravia.SportCenter.Helpers
{
    public static class OrderExtensions
    {
        private static readonly Random _rng = new Random();

        public static string Random(this string chars, int length = 8)
        {
            StringBuilder sb = new StringBuilder();

            // Random is not thread-safe, so draws from the shared instance are serialized. An
            // empty alphabet throws once length is above zero.
            lock (_rng)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(chars[_rng.Next(chars.Length)]);
                }
            }

            return sb.ToString();
        }
    }
}
