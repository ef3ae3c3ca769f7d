/*
 * Reads the cookies stored for a URL through the WinINet InternetGetCookieEx call, passing the
 * INTERNET_COOKIE_HTTPONLY flag, and returns them as one string or null.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MSDN.Samples.ClaimsAuth
{
    internal static class CookieReader
    {
        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;

        [DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", SetLastError = true)]
        private static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, Int32 flags, IntPtr pReserved);

        public static string GetCookie(string url)
        {
            int datasize = 512;

            StringBuilder cookieData = new StringBuilder(datasize);

            // The size goes in by reference and the call may write a new value back. A negative
            // value ends the lookup with null; otherwise the retry uses the updated size for a new
            // buffer.
            if (!InternetGetCookieEx(url, null, cookieData, ref datasize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
            {
                if (datasize < 0)
                {
                    return null;
                }

                // Buffer is too small
                cookieData = new StringBuilder(datasize);

                if (!InternetGetCookieEx(url, null, cookieData, ref datasize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                {
                    return null;
                }
            }

            return cookieData.ToString();
        }
    }
}
