using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace PatcherFE
{
        /// <summary>
        /// This class is used by the CalcMD5Sum function, which creates a MD5 sum of a PCK/FPF
        /// </summary>
        class MD5Sum
        {
                /// <summary>
                /// Creates a MD5 sum of a PCK or FPF file
                /// </summary>
                /// <param name="filename">Path to a file to be MD5 summed</param>
                /// <returns>A MD5 String or Null if failed</returns>
                public static string CalcMD5Sum( string filename )
                {
                        // Any I/O or hashing failure returns null instead of throwing, so callers
                        // must check for null.
                        try
                        {
                                byte[] retValBuffer = null;
                                StringBuilder retVal = new StringBuilder();

                                using( FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read) )
                                {
                                        MD5 md5 = new MD5CryptoServiceProvider();

                                        // The whole file is streamed through the hash, so large
                                        // files are never loaded into memory at once.
                                        retValBuffer = md5.ComputeHash(fs);
                                }

                                // Each byte becomes two uppercase hex digits, giving 32 characters
                                // for the 16-byte digest; for example 0x0A becomes "0A".
                                foreach( byte b in retValBuffer )
                                        retVal.Append( b.ToString("X2") );


                                return retVal.ToString();
                        }
                        catch
                        {
                                return null;
                        }
                }
        }
}
