/*
 * Packs the files directly inside one folder into a zip archive at maximum compression. It returns
 * true on success and false on any exception. Each file goes into its own entry named by its bare
 * file name, so subfolders are left out.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

namespace PatcherFE
{
        /// <summary>
        /// This class is used for zipping patches
        /// </summary>
        class ZipFile 
        {
                // Use this function for zipping the patch folder
                public static bool PackFolderIntoZipFile( string s_Folder, string s_ZipFile )
                {
                        // Any failure, including a missing folder or an unreadable file, returns
                        // false, so the caller knows the zip is missing or incomplete.
                        try
                        {
                                // Only top-level files are listed; an empty folder still gives a
                                // valid zip with no entries and returns true.
                                string[] a_Filenames = Directory.GetFiles( s_Folder );

                                using( ZipOutputStream s = new ZipOutputStream( File.Create( s_ZipFile ) ) )
                                {    
                                        // Level 9 is the highest the stream accepts, trading speed
                                        // for size.
                                        s.SetLevel( 9 );

                                        // One 4096-byte buffer is reused for every file, so memory
                                        // use does not grow with file size.
                                        byte[] buffer = new byte[4096];

                                        foreach( string file in a_Filenames )
                                        {
                                                using( FileStream fs = File.OpenRead(file) )
                                                {
                                                        ZipEntry entry = new ZipEntry( Path.GetFileName( file ) );
                                                        entry.Size = fs.Length;

                                                        entry.DateTime = System.DateTime.Now;
                                                        s.PutNextEntry( entry );

                                                        int sourceBytes;  
                                                        // Runs until Read returns 0, and that last pass
                                                        // writes nothing. A 10000-byte file is read as 4096,
                                                        // 4096, 1808, then 0.
                                                        do 
                                                        {
                                                                sourceBytes = fs.Read( buffer, 0, buffer.Length );
                                                                s.Write( buffer, 0, sourceBytes );
                                                        } while( sourceBytes > 0 );
                                                }
                                        }

                                        // Finish writes the archive's central directory, without
                                        // which the zip cannot be opened.
                                        s.Finish();
                                        s.Close();
                                }
                                return true;
                        }
                        catch
                        {
                                return false;
                        }
                }
        }
}
