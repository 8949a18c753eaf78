using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace PatcherFE
{
        /// <summary>
        /// Main window: picks the original PCK, the patched file and the patch (FPF), and saves
        /// the patch package as a zip.
        /// </summary>
        class MainForm : Form
        {
                TextBox description, original, patched, patch;

                public MainForm()
                {
                        Text = "PatcherFE";
                        ClientSize = new Size( 480, 165 );
                        FormBorderStyle = FormBorderStyle.FixedDialog;
                        MaximizeBox = false;

                        description = AddRow( "Description", 10, false, null );
                        original = AddRow( "Original PCK", 40, true, "PCK files (*.pck)|*.pck|All files (*.*)|*.*" );
                        patched = AddRow( "Patched file", 70, true, null );
                        patch = AddRow( "Patch (FPF)", 100, true, "FPF files (*.fpf)|*.fpf|All files (*.*)|*.*" );

                        Button create = new Button { Text = "Create patch...", Left = 350, Top = 132, Width = 120 };
                        create.Click += delegate
                        {
                                string zip = "";
                                FileIO.SetFile( "Save patch", ref zip, "Zip files (*.zip)|*.zip" );
                                if( zip != "" )
                                {
                                        MessageBox.Show( MakePatch( description.Text, original.Text, patched.Text, patch.Text, zip ), Text );
                                }
                        };
                        Controls.Add( create );
                }

                /// <summary>
                /// Adds a labelled text box, with a "..." button that picks a file when browse is set
                /// </summary>
                /// <param name="filter">Filter for the dialog; null picks from All files</param>
                TextBox AddRow( string label, int top, bool browse, string filter )
                {
                        Controls.Add( new Label { Text = label, Left = 10, Top = top + 3, Width = 90 } );
                        TextBox box = new TextBox { Left = 100, Top = top, Width = browse ? 330 : 370 };
                        Controls.Add( box );

                        if( browse )
                        {
                                Button button = new Button { Text = "...", Left = 435, Top = top - 1, Width = 35 };
                                button.Click += delegate
                                {
                                        string name = box.Text;
                                        if( filter == null )
                                                FileIO.GetFile( label, ref name );
                                        else
                                                FileIO.GetFile( label, ref name, filter );
                                        box.Text = name;
                                };
                                Controls.Add( button );
                        }
                        return box;
                }

                /// <summary>
                /// Makes the patch package: a zip holding patch.bat, the FPF, md5.exe and bspatch.exe
                /// </summary>
                /// <param name="description">Patch description, echoed by patch.bat</param>
                /// <param name="original">Path of the original PCK</param>
                /// <param name="patched">Path of the patched file; its name is the one bspatch writes</param>
                /// <param name="patch">Path of the patch (FPF)</param>
                /// <param name="zip">Zip to be written</param>
                /// <returns>The outcome, for the user</returns>
                public static string MakePatch( string description, string original, string patched, string patch, string zip )
                {
                        string md5 = MD5Sum.CalcMD5Sum( original );
                        if( md5 == null )
                                return "Can't read the original PCK: " + original;

                        string folder = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
                        Directory.CreateDirectory( folder );
                        string patchName = Path.GetFileName( patch );
                        string[] staged = { Path.Combine( folder, patchName ), Path.Combine( folder, "patch.bat" ),
                                Path.Combine( folder, "md5.exe" ), Path.Combine( folder, "bspatch.exe" ) };

                        if( !FileIO.CopyFile( patch, staged[0] ) )
                        {
                                Directory.Delete( folder );
                                return "Can't copy the patch: " + patch;
                        }

                        // patch.bat runs in the folder that holds the PCK, so it names bare files.
                        FileIO.WriteBatchFile( description, Path.GetFileName( original ), Path.GetFileName( patched ), patchName, staged[1], md5 );
                        FileIO.WriteTools( "md5", staged[2] );
                        FileIO.WriteTools( "bspatch", staged[3] );
                        bool packed = ZipFile.PackFolderIntoZipFile( folder, zip );

                        foreach( string file in staged )
                                FileIO.DeleteFile( file );
                        Directory.Delete( folder );

                        return packed ? "Patch saved to " + zip : "Can't write the zip: " + zip;
                }
        }
}
