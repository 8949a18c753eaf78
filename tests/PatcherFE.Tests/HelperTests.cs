/*
 * Checks the file helpers on their own: the batch script written for a description and checksum,
 * the uppercase hex MD5 of a small file and null once it is gone, and the false results that
 * copying and deleting give for a file that does not exist.
 */
using System.IO;
using System.Text;
using Xunit;

namespace PatcherFE.Tests
{
        public class HelperTests
        {
                static string Temp( string name )
                {
                        // A random name with the given ending appended keeps runs apart and sets
                        // the extension the test wants.
                        return Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() + name );
                }

                [Fact]
                public void BatchFileChecksThenPatchesAndEscapesTheDescription()
                {
                        string bat = Temp( ".bat" );
                        // Each of ^ & | < > gains a leading caret and % is doubled, so ECHO prints
                        // the description as typed.
                        FileIO.WriteBatchFile( "a^b&c|d<e>f 100%", "old.pck", "new.pck", "fix.fpf", bat, "ABC123" );
                        Assert.Equal( new[] { "@ECHO OFF", "ECHO a^^b^&c^|d^<e^>f 100%%",
                                "md5.exe -cABC123 \"old.pck\"", "IF ERRORLEVEL 1 GOTO ERROR", "",
                                "ECHO Patching file...", "bspatch.exe \"old.pck\" \"new.pck\" \"fix.fpf\"", "GOTO END", "",
                                ":ERROR", "ECHO Wrong File.", "", ":END", "ECHO Done!", "PAUSE" }, File.ReadAllLines( bat ) );

                        // A null description still leaves the ECHO line, with nothing after it.
                        FileIO.WriteBatchFile( null, "old.pck", "new.pck", "fix.fpf", bat, "ABC123" );
                        Assert.Equal( "ECHO ", File.ReadAllLines( bat )[1] );
                        File.Delete( bat );
                }

                [Fact]
                public void MD5IsUppercaseHexOrNullForAMissingFile()
                {
                        string file = Temp( ".pck" );
                        File.WriteAllText( file, "abc", Encoding.ASCII );
                        Assert.Equal( "900150983CD24FB0D6963F7D28E17F72", MD5Sum.CalcMD5Sum( file ) );
                        File.Delete( file );
                        Assert.Null( MD5Sum.CalcMD5Sum( file ) );
                }

                [Fact]
                public void CopyAndDeleteReportAMissingFile()
                {
                        string missing = Temp( ".fpf" );
                        Assert.False( FileIO.CopyFile( missing, Temp( ".fpf" ) ) );
                        Assert.False( FileIO.DeleteFile( missing ) );
                }
        }
}
