/*
 * Runs MakePatch end to end on files in a fresh temporary folder, opening the resulting zip with
 * SharpZipLib to check each entry, and checks the messages returned when the zip can't be written
 * or the original can't be read.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using Zip = ICSharpCode.SharpZipLib.Zip.ZipFile;

namespace PatcherFE.Tests
{
        public class MakePatchTests
        {
                /// <summary>
                /// xUnit makes a new instance for each test, so every test gets its own freshly
                /// created folder.
                /// </summary>
                readonly string dir = Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) ).FullName;

                static byte[] Entry( Zip zip, string name )
                {
                        using( MemoryStream bytes = new MemoryStream() )
                        {
                                zip.GetInputStream( zip.GetEntry( name ) ).CopyTo( bytes );
                                return bytes.ToArray();
                        }
                }

                [Fact]
                public void PackageHoldsScriptPatchAndTools()
                {
                        string original = Path.Combine( dir, "game.pck" ), fpf = Path.Combine( dir, "fix.fpf" ), zip = Path.Combine( dir, "fix.zip" );
                        File.WriteAllText( original, "abc" );
                        File.WriteAllBytes( fpf, new byte[] { 1, 2, 3 } );

                        // The patched path points into a folder that doesn't exist; only its file
                        // name reaches the script, so the call still succeeds.
                        Assert.Equal( "Patch saved to " + zip, MainForm.MakePatch( "Fix", original, Path.Combine( dir, "new", "game2.pck" ), fpf, zip ) );

                        string stubs = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs" );
                        using( Zip package = new Zip( zip ) )
                        {
                                // Four entries: patch.bat, the FPF under its own name, md5.exe and
                                // bspatch.exe.
                                Assert.Equal( 4, package.Count );
                                string bat = Encoding.UTF8.GetString( Entry( package, "patch.bat" ) );
                                // The hash is that of the three bytes abc, the same value the
                                // helper test expects.
                                Assert.Contains( "md5.exe -c900150983CD24FB0D6963F7D28E17F72 \"game.pck\"", bat );
                                Assert.Contains( "bspatch.exe \"game.pck\" \"game2.pck\" \"fix.fpf\"", bat );
                                Assert.Equal( new byte[] { 1, 2, 3 }, Entry( package, "fix.fpf" ) );
                                // The tool entries must match md5.sh and bspatch.sh byte for byte,
                                // read from the folder five levels above the test's base
                                // directory.
                                Assert.Equal( File.ReadAllBytes( Path.Combine( stubs, "md5.sh" ) ), Entry( package, "md5.exe" ) );
                                Assert.Equal( File.ReadAllBytes( Path.Combine( stubs, "bspatch.sh" ) ), Entry( package, "bspatch.exe" ) );
                        }
                        Directory.Delete( dir, true );
                }

                [Fact]
                public void ZipThatCantBeWrittenIsReported()
                {
                        string original = Path.Combine( dir, "game.pck" ), fpf = Path.Combine( dir, "fix.fpf" );
                        File.WriteAllText( original, "abc" );
                        File.WriteAllBytes( fpf, new byte[] { 1, 2, 3 } );
                        // The zip is aimed at a missing subfolder, so packing fails after staging
                        // and the failure message comes back.
                        Assert.StartsWith( "Can't write the zip", MainForm.MakePatch( "Fix", original, "game2.pck", fpf, Path.Combine( dir, "gone", "fix.zip" ) ) );
                        Directory.Delete( dir, true );
                }

                [Fact]
                public void MissingOriginalWritesNoZip()
                {
                        string zip = Path.Combine( dir, "fix.zip" );
                        Assert.StartsWith( "Can't read the original PCK", MainForm.MakePatch( "Fix", Path.Combine( dir, "game.pck" ), "game2.pck", "fix.fpf", zip ) );
                        Assert.False( File.Exists( zip ) );
                        // MakePatch returned before writing anything here, so dir is still empty
                        // and a plain delete works.
                        Directory.Delete( dir );
                }
        }
}
