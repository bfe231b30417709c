/*
 * A dialog that edits the stored FsPath setting. When it is shown, it copies Settings.FsPath into
 * the text box. It outlines the box in red unless the folder holds Fsi.exe, and a folder browser
 * can fill the box. The text is written back to Settings only by the confirming button, which also
 * closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;

namespace Funtastic
{
    /// <summary>
    /// Interaction logic for Options.xaml
    /// </summary>
    public partial class Options : Window
    {
        public Options()
        {
            InitializeComponent();
            _path.TextChanged += new TextChangedEventHandler(_path_TextChanged);
            Loaded += new RoutedEventHandler(Options_Loaded);

        }

        void _path_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The text is treated as a folder and Fsi.exe is appended, so a value pointing
            // straight at the executable fails Directory.Exists and shows red.
            if (Directory.Exists(_path.Text) && File.Exists(_path.Text + "\\Fsi.exe"))
            {
                _borderPath.BorderBrush = new SolidColorBrush(Colors.Black);
            }
            else
            {
                _borderPath.BorderBrush = new SolidColorBrush(Colors.Red);
            }
        }

        void Options_Loaded(object sender, RoutedEventArgs e)
        {
            _path.Text = Settings.FsPath;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Settings.FsPath=_path.Text;
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void _choosepath_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.ShowNewFolderButton = false;
            dialog.Description = Properties.Resources.PrepareFsi_Open_folder_which_contains_Fsi;
            var results = dialog.ShowDialog();
            // A cancelled choice leaves the current text, and so the border colour, unchanged.
            if(results == System.Windows.Forms.DialogResult.OK && Directory.Exists(dialog.SelectedPath))
            {
                _path.Text = dialog.SelectedPath;
            }
            dialog.Dispose();
        }
    }

}
