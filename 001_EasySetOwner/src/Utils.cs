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
        public static string generateRandomUID()
        {
            Random r = new Random();
            byte[] b = new byte[12];
            r.NextBytes(b);
            // 12 bytes always encode to exactly 16 Base64 characters, with no '=' padding.
            return Convert.ToBase64String(b, 0, b.Length);

        }
    }
}
