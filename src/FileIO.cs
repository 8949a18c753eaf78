using System;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

namespace PatcherFE
{
        /// <summary>
        /// Static helpers for writing the patch script, picking files through dialogs, and
        /// unpacking bundled tools.
        /// </summary>
        class FileIO
        {
                /// <summary>
                /// Writes a BAT patching file, because BSPatch64.exe is MIA
                /// </summary>
                /// <param name="description">Patch description</param>
                /// <param name="sourceFilename">Source filename (PCK)</param>
                /// <param name="patchedFilename">Filename of patched file</param>
                /// <param name="patchFilename">Filename of FPF</param>
                /// <param name="outputFilename">BAT to be outputed to</param>
                /// <param name="md5">MD5Sum of the *original* input PCK</param>
                public static void WriteBatchFile( 
                        string description,
                        string sourceFilename,
                        string patchedFilename,
                        string patchFilename,
                        string outputFilename,
                        string md5
                )
                {
                        // The writer is closed only at the end, so an exception partway through
                        // leaves the file open and the script incomplete.
                        TextWriter wr = new StreamWriter( outputFilename );

                        // Escape characters that cmd.exe would interpret in the echoed text
                        string echoText = ( description ?? "" )
                                .Replace( "^", "^^" ).Replace( "&", "^&" ).Replace( "|", "^|" )
                                .Replace( "<", "^<" ).Replace( ">", "^>" ).Replace( "%", "%%" );

                        // The script's order matters: the original is checked first, and the patch
                        // runs only when the checksum matches.
                        wr.WriteLine( "@ECHO OFF" );
                        // A null description echoes an empty line. Since '%' is doubled, "100%" is
                        // written as "100%%" and cmd prints "100%".
                        wr.WriteLine( "ECHO " + echoText );

                        // Checks MD5
                        wr.WriteLine( string.Format("md5.exe -c{0} \"{1}\"", md5, sourceFilename) );
                        // ERRORLEVEL 1 matches any exit code of 1 or higher, so every non-zero
                        // result from md5.exe skips the patch.
                        wr.WriteLine( "IF ERRORLEVEL 1 GOTO ERROR" );
                        wr.WriteLine( "" );

                        wr.WriteLine( "ECHO Patching file..." );
                        // Paths are quoted so names with spaces reach bspatch.exe as single
                        // arguments; the arguments are passed in the order old file, new file,
                        // patch.
                        wr.WriteLine( string.Format("bspatch.exe \"{0}\" \"{1}\" \"{2}\"", sourceFilename, patchedFilename, patchFilename) );

                        // Jumping to END skips the "Wrong File." message after a successful patch.
                        wr.WriteLine( "GOTO END" );
                        wr.WriteLine( "" );

                        wr.WriteLine( ":ERROR" );
                        wr.WriteLine( "ECHO Wrong File.");
                        wr.WriteLine( "" );

                        wr.WriteLine(":END");
                        wr.WriteLine( "ECHO Done!" );

                        // PAUSE keeps the console window open so the user can read the result when
                        // the script is started by double-click.
                        wr.WriteLine( "PAUSE" );

                        wr.Close();
                }

                /// <summary>
                /// Sets the "filename" variable to the files selected by the user.
                /// </summary>
                /// <param name="title">Title to display in the OpenFileDialog</param>
                /// <param name="filename">Filename selected by the user</param>
                public static void GetFile( string title, ref string filename )
                {
                        OpenFileDialog fileBrowse = new OpenFileDialog();

                        fileBrowse.Title = title;
                        fileBrowse.Filter = "All files (*.*)|*.*";
                        fileBrowse.RestoreDirectory = true;

                        // On cancel, filename keeps whatever value the caller passed in, so
                        // callers can preset a default.
                        if( fileBrowse.ShowDialog() == DialogResult.OK )
                        {
                                filename = fileBrowse.FileName;
                        }
                }

                /// <summary>
                /// Overriden GetFile function
                /// </summary>
                /// <param name="title">Title to display in the OpenFileDialog</param>
                /// <param name="filename">Filename selected by the user</param>
                /// <param name="filter">Filter to display for the OpenFileDialog</param>
                public static void GetFile( string title, ref string filename, string filter )
                {
                        OpenFileDialog fileBrowse = new OpenFileDialog();

                        fileBrowse.Title = title;
                        fileBrowse.Filter = filter;
                        // RestoreDirectory puts the process working directory back after the
                        // dialog closes, so relative paths elsewhere keep resolving as before.
                        fileBrowse.RestoreDirectory = true;

                        // As in the other overload, a cancelled dialog leaves filename unchanged.
                        if( fileBrowse.ShowDialog() == DialogResult.OK )
                        {
                                filename = fileBrowse.FileName;
                        }
                }

                /// <summary>
                /// Gets a file where to store stuff
                /// </summary>
                /// <param name="title">Title to display in the OpenFileDialog</param>
                /// <param name="filename">Filename selected by the user</param>
                /// <param name="filter">Filter to display for the OpenFileDialog</param>
                public static void SetFile( string title, ref string filename, string filter )
                {
                        SaveFileDialog fileBrowse = new SaveFileDialog();

                        fileBrowse.Title = title;
                        fileBrowse.Filter = filter;
                        fileBrowse.RestoreDirectory = true;

                        // A cancelled dialog leaves filename unchanged.
                        if( fileBrowse.ShowDialog() == DialogResult.OK )
                        {
                                filename = fileBrowse.FileName;
                        }
                }

                /// <summary>
                /// This function writes an embedded tool to disk
                /// </summary>
                /// <param name="res">Resource name to write, usually an exe</param>
                /// <param name="filename">Filename to write out to</param>
                public static void WriteTools( string res, string filename )
                {
                        // Load resource
                        ResourceManager manager = new ResourceManager("PatcherFE.Tools", Assembly.GetExecutingAssembly());
                        // The resource is cast to a byte array; a missing name makes GetObject
                        // return null, and the write below then fails.
                        byte[] resource = (byte[])manager.GetObject(res);

                        // FileMode.Create overwrites an existing file at this path.
                        FileStream fileOut = new FileStream(filename, FileMode.Create);
                        using( BinaryWriter output = new BinaryWriter(fileOut) )
                        {
                                output.Write(resource, 0, resource.Length);
                        }
                }

                /// <summary>
                /// Copy's a file specified in source to dest
                /// </summary>
                /// <param name="src">Source filename</param>
                /// <param name="dest">Dest filename</param>
                /// <returns>true if successful, false if not</returns>
                public static bool CopyFile( string src, string dest )
                {
                        // A missing source returns false without attempting the copy.
                        if( File.Exists(src) )
                        {
                                try
                                {
                                        // The final true argument overwrites an existing file at
                                        // dest.
                                        File.Copy( src, dest, true );
                                        return true;
                                }
                                catch
                                {
                                        return false;
                                }
                        }
                        else
                                return false;
                }

                /// <summary>
                /// Deletes a file
                /// </summary>
                /// <param name="file">Filename to delete</param>
                /// <returns>True if successful, false if not</returns>
                public static bool DeleteFile( string file )
                {
                        // A file that is already absent reports false, the same result as a failed
                        // delete.
                        if( File.Exists(file) )
                        {
                                try
                                {
                                        File.Delete( file );
                                        return true;
                                }
                                catch
                                {
                                        return false;
                                }
                        }
                        else
                                return false;
                }
        }
}
