using System;

namespace EasySetOwner
{
    /// <summary>
    /// Static helper class; the private constructor blocks instantiation.
    /// </summary>
    public class Utils
    {
        // static class
        private Utils()
        {
            
        }
        // One generator for every call, so ids made within one clock tick still differ.
        private static Random random = new Random();

        public static string generateRandomUID()
        {
            byte[] b = new byte[12];
            random.NextBytes(b);
            // 12 bytes always encode to exactly 16 Base64 characters, with no '=' padding.
            return Convert.ToBase64String(b, 0, b.Length);

        }
    }
}
