using System;
using System.Text;
using SmartStore;

namespace Renravia.SportCenter.Helpers
{
    public static class OrderExtensions
    {
        public static string Random(this string chars, int length = 8)
        {
            StringBuilder sb = new StringBuilder();
            Random rng = new Random();

            for (int i = 0; i < length; i++)
            {
                sb.Append(chars[rng.Next(chars.Length)]);
            }

            return sb.ToString();
        }
    }
}
