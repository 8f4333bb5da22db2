/*
 * Makes a fresh identifier: a GUID as 32 hex digits, without hyphens.
 */
using System;

namespace Game
{
    public static class Util
    {
        public static string GetUniqueId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
