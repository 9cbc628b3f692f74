/*
 * Turns a byte array into uppercase two-digit hex pairs separated by spaces, for logging frames.
 */
using System;
using System.Linq;
using System.Text;

namespace ATouchWindows
{
    static class Easy
    {
        public static string ToHexStrFromByte(byte[] byteDatas)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < byteDatas.Length; ++i)
            {
                builder.Append(string.Format("{0:X2} ", byteDatas[i]));
            }
            // Trim removes the space left after the last pair.
            return builder.ToString().Trim();
        }
    }
}
