/*
 * An F# scripting window: an AvalonEdit editor for the script, a text box for results, and a
 * hidden Fsi.exe child process whose standard streams are redirected. Scripts enter the editor
 * through OpenFile and leave through SaveToFile. Sending writes editor text to the process's
 * input, and output lines come back on background threads, where the Dispatcher moves them onto
 * the UI thread before they are appended. The handlers share _latestfile, _scriptChanged and _fsi.
 * InitBase wires events and loads settings; Loaded builds the dialogs, starts Fsi and binds the
 * recent list; Closing stops Fsi and saves settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Funtastic.Properties;
using Funtastic.Windows;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System.Xml;
using System.Windows.Controls.Ribbon;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace Funtastic
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Created in MainWindow_Loaded, not in a constructor. ShowDialog only shows the dialog;
        /// the FileOk handler does the actual opening or saving.
        /// </summary>
        private OpenFileDialog _openFileDialog;
        private SaveFileDialog _saveFileDialog;
        /// <summary>
        /// Set by every editor text change, including text loaded by OpenFile or cleared by New.
        /// Each path that loads or clears text therefore resets this flag afterwards.
        /// </summary>
        private bool _scriptChanged;
        /// <summary>
        /// Null until PrepareFsi starts the process, and again after ShutdownFsi closes it.
        /// </summary>
        private Process _fsi;
        /// <summary>
        /// These hold the last two SystemKey values seen by mainWindow_KeyDown, which checks them
        /// for a two-key shortcut.
        /// </summary>
        private Key? _previousKey;
        private Key? _currentKey;

        /// <summary>
        /// Path of the script on screen. An empty string means the text has never been saved or
        /// opened, which makes Save show the dialog.
        /// </summary>
        private string _latestfile = "";

        private static readonly string Space4 = new string(' ', 4);

        /// <summary>
        /// Shared by both constructors: InitBase wires the handlers and loads Settings before
        /// anything reads them.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            InitBase();
        }

        /// <summary>
        /// The argument is treated as a single path. If no file exists there, the window starts
        /// empty.
        /// </summary>
        public MainWindow(string commandLineArgs)
        {
            InitializeComponent();
            InitBase();
            if(File.Exists(commandLineArgs))
            {
                OpenFile(commandLineArgs);
                RefreshWindowAfterOpen(commandLineArgs);
            }
        }

        /// <summary>
        /// Handlers are attached here in code, once per window, before Loaded runs.
        /// </summary>
        private void InitBase()
        {
            Loaded += MainWindow_Loaded;
            Closing += Window_Closing;
            btnsave.Click += btnsave_Click;
            btnopen.Click += btnopen_Click;
            btnsaveas.Click += btnsaveas_Click;
            btnnew.Click += btnnew_Click;
            comboLayoutGallery.SelectionChanged += comboLayoutGallery_SelectionChanged;
            avaEditor.TextChanged += avaEditor_TextChanged;
            tbOutput.TextChanged += tbOutput_TextChanged;

            // Settings must be loaded before a file given on the command line enters the recent
            // list, and before the layout, dialogs and recent list use them.
            Settings.LoadValues();
        }

        /// <summary>
        /// Clearing Text raises TextChanged, which sets _scriptChanged. The flag is therefore reset
        /// after the text is cleared, not before.
        /// </summary>
        private void btnnew_Click(object sender, RoutedEventArgs e)
        {
            avaEditor.Text = "";
            _latestfile = "";
            _scriptChanged = false;
            Title = "Funtastic";
        }

        /// <summary>
        /// Opens the document picked in the recent list. recentItems is bound to
        /// Settings.RecentDocuments, so its index addresses the same entry in that list.
        /// </summary>
        private void recentItems_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and then there is nothing to open.
            if (recentItems.SelectedIndex < 0)
            {
                return;
            }
            if (_scriptChanged)
            {
                // Answering No keeps the current text and the current recent-list selection.
                DialogResult dr = System.Windows.Forms.MessageBox.Show(Properties.Resources.MainWindow_btnopen_Click_OpenAnyway, "Funtastic", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                if (dr == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            string filename = Settings.RecentDocuments[recentItems.SelectedIndex].FullName;

            if (File.Exists(filename))
            {
                // The title, flag and path are set inline rather than through
                // RefreshWindowAfterOpen, so the recent list is neither added to nor reselected
                // from this handler. The flag is cleared after OpenFile because loading raises
                // TextChanged.
                OpenFile(filename);
                Title = "Funtastic - " + filename;
                _scriptChanged = false;
                _latestfile = filename;
            }
            else
            {
                MessageBox.Show("The file doesn't exist any more!", "Funtatic", System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Save As always asks for a path. Writing, the title and the recent list are handled in
        /// _saveFileDialog_FileOk.
        /// </summary>
        private void btnsaveas_Click(object sender, RoutedEventArgs e)
        {
            _saveFileDialog.ShowDialog();
        }

        /// <summary>
        /// Overwrites any existing file (append is false) with UTF-8 text; Encoding.UTF8 makes
        /// StreamWriter write a byte-order mark first.
        /// </summary>
        private void SaveToFile(string file)
        {
            using (StreamWriter sw = new StreamWriter(file, false, Encoding.UTF8))
            {
                sw.Write(avaEditor.Text);
            }
            _scriptChanged = false;
        }

        /// <summary>
        /// The prompt comes before the dialog, so a No answer never shows it. Loading happens in
        /// _openFileDialog_FileOk.
        /// </summary>
        private void btnopen_Click(object sender, RoutedEventArgs e)
        {
            if (_scriptChanged)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(Properties.Resources.MainWindow_btnopen_Click_OpenAnyway, "Funtastic", MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
                if (dr == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }
            _openFileDialog.ShowDialog();
        }

        private void btnsave_Click(object sender, RoutedEventArgs e)
        {
            // A script that has a path is written in place without a dialog.
            if (_latestfile != "")
            {
                SaveToFile(_latestfile);
            }
            else
            {
                // FileOk calls SelectRecentDocument after a save.
                _saveFileDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Runs when the user confirms the dialog. The existence check skips a name that no longer
        /// points to a file.
        /// </summary>
        private void _openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (File.Exists(_openFileDialog.FileName))
            {
                OpenFile(_openFileDialog.FileName);
                RefreshWindowAfterOpen(_openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Common tail of every open path that updates the recent list. _latestfile must be set
        /// before SelectRecentDocument, which reads it.
        /// </summary>
        private void RefreshWindowAfterOpen(string filename)
        {
            Title = "Funtastic - " + filename;
            _scriptChanged = false;
            _latestfile = filename;
            SelectRecentDocument();
        }

        /// <summary>
        /// Records _latestfile with the current time. When AddRecentDocument reports a new entry,
        /// the last item of recentItems is selected. Otherwise the list is searched by FullName and
        /// the first match is selected; with no match, the selection is left alone.
        /// </summary>
        private void SelectRecentDocument()
        {
            bool added = Settings.AddRecentDocument(new Document()
                                                        {
                                                            Date = DateTime.Now,
                                                            FullName = _latestfile
                                                        });
            if (added)
            {
                recentItems.SelectedIndex = recentItems.Items.Count - 1;
            }
            else
            {
                for (int i = 0; i < Settings.RecentDocuments.Count; i++)
                {
                    if (Settings.RecentDocuments[i].FullName == _latestfile)
                    {
                        recentItems.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// An empty FileName is ignored. Otherwise the file is written and the window takes it as
        /// its current script, as an open does.
        /// </summary>
        private void _saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (_saveFileDialog.FileName != "")
            {
                SaveToFile(_saveFileDialog.FileName);
                _scriptChanged = false;
                Title = "Funtastic - " + _saveFileDialog.FileName;
                _latestfile = _saveFileDialog.FileName;
                SelectRecentDocument();
            }
        }

        /// <summary>
        /// Reads the whole file into the editor. StreamReader's defaults decode UTF-8 and honour a
        /// byte-order mark. Setting Text raises TextChanged, so callers clear _scriptChanged
        /// afterwards.
        /// </summary>
        private void OpenFile(string fileName)
        {
            using (StreamReader sr = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            {
                avaEditor.Text = sr.ReadToEnd();
                sr.Close();
            }
        }

        /// <summary>
        /// Answering No sets e.Cancel and leaves the window open, with nothing disposed or saved.
        /// The null checks cover a window whose Loaded handler never created the dialogs.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if ( _scriptChanged)
            {
                DialogResult dr = System.Windows.Forms.MessageBox.Show(
                    Properties.Resources.MainWindow_Window_Closing_Question,
                    "Funtastic", 
                    MessageBoxButtons.YesNo, 
                    System.Windows.Forms.MessageBoxIcon.Warning);
                if (dr == System.Windows.Forms.DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            if (_openFileDialog != null){_openFileDialog.Dispose();}
            if (_saveFileDialog != null){_saveFileDialog.Dispose();}
            ShutdownFsi();
            Settings.SaveValues();
        }

        /// <summary>
        /// First asks Fsi to quit with its own "#quit;;" directive. A write to a pipe that is
        /// already closed throws, and that is ignored here.
        /// </summary>
        private void ShutdownFsi()
        {
            if (_fsi != null)
            {
                try
                {
                    _fsi.StandardInput.WriteLine("#quit;;");
                }
                catch (Exception){}
            }
            try
            {
                // This waits up to 1000 ms, kills the process if it is still running, and only
                // then releases the handle, so a later send finds no console. Any exception is
                // ignored.
                if (_fsi != null && (!_fsi.HasExited && !_fsi.WaitForExit(1000)))
                {
                    _fsi.Kill();
                }
                if (_fsi != null)
                {
                    _fsi.Close();
                    _fsi = null;
                }
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Sends only the selection. When no live process exists, a note is appended to the output
        /// and nothing is written.
        /// </summary>
        private void SendSelectedCodeToFsi()
        {
            if (_fsi == null || _fsi.HasExited)
            {
                tbOutput.AppendText("\nFsi.exe seems to be crashed...");
                return;
            }

            // The ";;" ends the submission for the interactive console; the text after it only
            // sends line breaks so Fsi reads the line at once.
            _fsi.StandardInput.Write(avaEditor.SelectedText + ";;\n\r\r");
            _fsi.StandardInput.Flush();
        }

        /// <summary>
        /// Sends the whole editor text, with the same terminator and the same dead-process check as
        /// SendSelectedCodeToFsi.
        /// </summary>
        private void SendCodeToFsi()
        {
            if (_fsi == null || _fsi.HasExited)
            {
                tbOutput.AppendText("\nFsi.exe seems to be crashed...");
                return;
            }

            _fsi.StandardInput.Write(avaEditor.Text + ";;\n\r\r");
            _fsi.StandardInput.Flush();
        }

        /// <summary>
        /// Restarts the interpreter: any running instance is stopped first, so at most one child is
        /// held in _fsi. Three fixed folders are then checked in order, and each hit overwrites
        /// FsPath, so the last existing one wins. For example, if both Program Files folders hold
        /// Fsi.exe, the x86 path is kept.
        /// </summary>
        private void PrepareFsi()
        {
            ShutdownFsi();
            if(!File.Exists(Settings.FsPath + "\\Fsi.exe") || Settings.FsPath == "")
            {
                if (File.Exists(@"C:\Program Files\Microsoft F#\v4.0\Fsi.exe"))
                {
                    Settings.FsPath = @"C:\Program Files\Microsoft F#\v4.0";
                }

                if (File.Exists(@"C:\Program Files (x86)\Microsoft F#\v4.0\Fsi.exe"))
                {
                    Settings.FsPath = @"C:\Program Files (x86)\Microsoft F#\v4.0";
                }

                if (File.Exists(@"C:\Programme\Microsoft F#\v4.0\Fsi.exe"))
                {
                    Settings.FsPath = @"C:\Programme\Microsoft F#\v4.0";
                }

                // Keeps showing the Options dialog until FsPath points to an existing Fsi.exe.
                // Only a false result cancels, and then _fsi stays null.
                while (!File.Exists(Settings.FsPath + "\\Fsi.exe") || Settings.FsPath == "")
                {
                    Options options = new Options();
                    bool? result = options.ShowDialog();

                    if (result == false)
                    {
                        return;
                    }
                }
            }

            // UseShellExecute must be false for stream redirection. With all three streams
            // redirected and no window, every result reaches the user only through tbOutput.
            var startInfo = new ProcessStartInfo
                                   {
                                       CreateNoWindow = true,
                                       UseShellExecute = false,
                                       FileName = Settings.FsPath + "\\Fsi.exe",
                                       RedirectStandardError = true,
                                       RedirectStandardInput = true,
                                       RedirectStandardOutput = true,
                                       ErrorDialog = false
                                   };

            // EnableRaisingEvents lets the Process report its own exit; the line handlers below
            // come from the asynchronous reads.
            _fsi = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
            
            _fsi.Start();
            // Strips one or more leading prompt markers, with any whitespace around them, and adds
            // a newline. For example, "> > val x : int = 3" becomes "val x : int = 3" followed by
            // Environment.NewLine.
            Func<string, string> cleanUp = str => Regex.Replace(str, @"^([\s]*>[\s]*)+", string.Empty)
                                                  + Environment.NewLine;
           
            // Error lines are appended as they arrive, without the prompt cleanup. The handler
            // runs off the UI thread, so it sleeps 100 ms and then blocks in Dispatcher.Invoke
            // until the text box is updated.
            _fsi.ErrorDataReceived += (s, e) =>
            {
                Thread.Sleep(100);
                Action action = () => tbOutput.AppendText(e.Data + Environment.NewLine);
                Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Input, null);
            };

            _fsi.OutputDataReceived += (s, e) =>
            {
                // A null Data marks the end of the redirected output stream, so nothing is
                // appended for it.
                if (e.Data == null) return;
                Action action = () => tbOutput.AppendText(cleanUp(e.Data));
                Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Input, null); 
            };
            
            // The asynchronous reads may start only after Start, and the handlers are attached
            // first so no early line is missed.
            _fsi.BeginErrorReadLine();
            _fsi.BeginOutputReadLine();
        }


        /// <summary>
        /// Order matters here: the highlighting is registered before it is assigned, and the
        /// dialogs exist before any open or save button can use them. PrepareFsi may show the
        /// Options dialog, possibly several times, before the recent list is bound.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            avaEditor.Options.AllowScrollBelowDocument = true;
            avaEditor.Options.ConvertTabsToSpaces = true;
            avaEditor.Options.EnableEmailHyperlinks = false;
            avaEditor.Options.EnableHyperlinks = false;
            avaEditor.ShowLineNumbers = true;
            
            // The XSHD definition is read from an embedded resource byte array and registered as
            // "F#" for the .fsx extension.
            HighlightingManager.Instance.RegisterHighlighting("F#", new string[] { ".fsx"}, HighlightingLoader.Load(HighlightingLoader.LoadXshd(new XmlTextReader(new StreamReader(new MemoryStream(Properties.Resources.FsHighlighting)))), HighlightingManager.Instance));
            avaEditor.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("F#");

            ChangeLayout(Settings.WindowLayout);
            // Selects the gallery element whose name equals the enum name, such as "Vertical", so
            // the gallery matches the stored layout.
            comboLayoutGallery.SelectedItem = FindName(Settings.WindowLayout.ToString());
            
            // Both dialogs share one filter, so filter index 1 is *.fsx, 2 is *.fs and 3 is all
            // files.
            _openFileDialog = new OpenFileDialog() { Filter = @"F# script files (*.fsx)|*.fsx|F# files (*.fs)|*.fs|All Files (*.*)|*.*" };
            _openFileDialog.FileOk += _openFileDialog_FileOk;
            _saveFileDialog = new SaveFileDialog { Filter = @"F# script files (*.fsx)|*.fsx|F# files (*.fs)|*.fs|All Files (*.*)|*.*" };
            _saveFileDialog.FileOk += _saveFileDialog_FileOk;
            
            PrepareFsi();
            LoadRecentDocuments();
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            PrepareFsi();
        }

        /// <summary>
        /// The Pastebin window gets the whole script, not the selection, and is shown without
        /// blocking the main window.
        /// </summary>
        private void btnPastebin_Click(object sender, RoutedEventArgs e)
        {
            Pastebin pastebin = new Pastebin();
            pastebin.Initialize(avaEditor.Text);
            pastebin.Show();
        }

        /// <summary>
        /// Only the first dropped file is used. Its extension is upper-cased and must start with
        /// ".FS", so ".fsx" becomes ".FSX" and is accepted, while ".txt" and non-file drops are
        /// ignored.
        /// </summary>
        private void avaEditor_Drop(object sender, DragEventArgs e)
        {
            string[] dataStrings = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[];
            if (dataStrings != null)
            {
                string file = dataStrings[0];
                if (Path.GetExtension(file).ToUpper().StartsWith(".FS"))
                {
                    if (_scriptChanged)
                    {
                        DialogResult dr =
                            System.Windows.Forms.MessageBox.Show(Properties.Resources.MainWindow_btnopen_Click_OpenAnyway,
                                                                 "Funtastic", MessageBoxButtons.YesNo,
                                                                 System.Windows.Forms.MessageBoxIcon.Warning);
                        if (dr == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                    }
                    
                    OpenFile(file);
                    RefreshWindowAfterOpen(file);
                }
            }
            
        }

        /// <summary>
        /// Binding to the settings list itself keeps recentItems' indexes equal to
        /// Settings.RecentDocuments indexes, which both SelectRecentDocument and
        /// recentItems_SelectionChanged rely on.
        /// </summary>
        private void LoadRecentDocuments()
        {
            recentItems.ItemsSource = Settings.RecentDocuments;
        }

        /// <summary>
        /// TryParse leaves size at 0 when parsing fails, and it uses the current culture.
        /// Unparsable text and values below 1 are ignored; for example "12.5" sets both panes to
        /// 12.5.
        /// </summary>
        private void btnChangeZoom_Click(object sender, RoutedEventArgs e)
        {
            double size = 0;
            double.TryParse(zoomTb.Text, out size);
            if(size < 1)
            {
                return;
            }
            avaEditor.FontSize = size;
            tbOutput.FontSize = size;
        }

        private void end_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each gallery string selects a Layout that is both stored in Settings and applied. Any
        /// other value, including null, changes nothing.
        /// </summary>
        private void comboLayoutGallery_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            string item = (string)comboLayoutGallery.SelectedValue;
            switch (item)
            {
                case "vertical stacking":
                    Settings.WindowLayout = Layout.Vertical;
                    ChangeLayout(Layout.Vertical);
                    break;
                case "horizontal stacking":
                    Settings.WindowLayout = Layout.Horizontal;
                    ChangeLayout(Layout.Horizontal);
                    break;
                case "only code":
                    Settings.WindowLayout = Layout.Hidden;
                    ChangeLayout(Layout.Hidden);
                    break;
            }
        }


        
        /// <summary>
        /// Rearranges a grid of two rows and two columns, with the editor in the first cell.
        /// Vertical puts the output below the editor, Horizontal puts it to the right, and Hidden
        /// lets the editor span all four cells.
        /// </summary>
        private void ChangeLayout(Layout input)
        {
            switch (input)
            {
                case Layout.Vertical:
                    GridSplitter.Visibility = Visibility.Visible;
                    tbOutput.Visibility = Visibility.Visible;

                    Grid.SetRowSpan(avaEditor, 1);
                    Grid.SetColumnSpan(avaEditor, 2);
                    Grid.SetRowSpan(tbOutput, 1);
                    Grid.SetRow(tbOutput, 1);
                    Grid.SetColumnSpan(tbOutput, 2);
                    Grid.SetColumn(tbOutput, 0);
                    Grid.SetRowSpan(GridSplitter, 1);
                    Grid.SetColumnSpan(GridSplitter, 2);
                    // The splitter is 4 pixels thick, and its 2000-pixel length lets it reach
                    // across the whole row.
                    GridSplitter.Height = 4;
                    GridSplitter.Width = 2000;
                    GridSplitter.ResizeDirection = GridResizeDirection.Rows;
                    break;
                
                case Layout.Horizontal:
                    GridSplitter.Visibility = Visibility.Visible;
                    tbOutput.Visibility = Visibility.Visible;

                    Grid.SetRowSpan(avaEditor, 2);
                    Grid.SetColumnSpan(avaEditor, 1);
                    Grid.SetRowSpan(tbOutput, 2);
                    Grid.SetRow(tbOutput, 0);
                    Grid.SetColumnSpan(tbOutput, 1);
                    Grid.SetColumn(tbOutput, 1);
                    Grid.SetRowSpan(GridSplitter, 2);
                    Grid.SetColumnSpan(GridSplitter, 1);
                    GridSplitter.Height = 2000;
                    GridSplitter.Width = 4;
                    GridSplitter.ResizeDirection = GridResizeDirection.Columns;
                    break;

                // Hidden leaves the output's row and column as they were; the other two cases
                // reset all of them when shown again.
                case Layout.Hidden:
                    GridSplitter.Visibility = Visibility.Hidden;
                    tbOutput.Visibility = Visibility.Hidden;

                    Grid.SetRowSpan(avaEditor, 2);
                    Grid.SetColumnSpan(avaEditor, 2);
                    break;
            }
        }

        /// <summary>
        /// Keeps the newest Fsi output in view as lines are appended.
        /// </summary>
        private void tbOutput_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            tbOutput.ScrollToEnd();
        }

        /// <summary>
        /// Tab is handled here, so focus stays in the editor, and it inserts four spaces at the
        /// caret by rebuilding the whole Text. Any selection is not replaced; the caret moves past
        /// the spaces.
        /// </summary>
        private void mainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Tab)
            {
                e.Handled = true;
                int index = avaEditor.SelectionStart;
                avaEditor.Text = avaEditor.Text.Insert(index, Space4);
                avaEditor.SelectionStart = index + Space4.Length;
            }
            _previousKey = _currentKey;
            // SystemKey carries a key only while Alt is involved and is Key.None otherwise, so
            // each key press shifts one value into the pair.
            _currentKey = e.SystemKey;

            if (_previousKey.HasValue && _currentKey.HasValue)
            {
                // Bitwise OR of two Key values folds a two-key combination into one enum value, so
                // these case labels stand for the pair of system keys, not for the browser keys
                // they name. The pair is cleared only when it matched, so it always holds the last
                // two keys.
                switch (_previousKey.Value | _currentKey.Value)
                {
                    case Key.BrowserSearch:
                    case Key.BrowserFavorites:
                        e.Handled = true;
                        SendSelectedCodeToFsi();
                        _previousKey = null;
                        _currentKey = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Any edit marks the script as changed, which the open, drop and close prompts check.
        /// </summary>
        private void avaEditor_TextChanged(object sender, EventArgs e)
        {
            _scriptChanged = true;
        }

        /// <summary>
        /// With nothing selected, the whole script is evaluated; otherwise only the selection is
        /// sent.
        /// </summary>
        private void btnInteractive_Click(object sender, RoutedEventArgs e)
        {
            if(avaEditor.SelectedText == "")
            {
                SendCodeToFsi();
            }
            else
            {
                SendSelectedCodeToFsi();
            }
        }

        /// <summary>
        /// Options is shown modally and its result is ignored. The Fsi process is not restarted
        /// here.
        /// </summary>
        private void RibbonButton_Click(object sender, RoutedEventArgs e)
        {
            Options options = new Options();
            options.ShowDialog();
        }

        private void btnClearOutput_Click(object sender, RoutedEventArgs e)
        {
            tbOutput.Clear();
        }

        private void btnPaste_Click(object sender, RoutedEventArgs e)
        {
            avaEditor.Paste();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            avaEditor.Copy();
        }

        private void btnCut_Click(object sender, RoutedEventArgs e)
        {
            avaEditor.Cut();
        }

        /// <summary>
        /// Back and Forward map to the editor's undo and redo history.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            avaEditor.Undo();
        }

        private void btnForeward_Click(object sender, RoutedEventArgs e)
        {
            avaEditor.Redo();
        }
    }

    /// <summary>
    /// An entry in the recent-documents list. Name keeps the text after the last backslash:
    /// "C:\scripts\a.fsx" gives "a.fsx". Without a backslash, LastIndexOf returns -1, Remove(0, 0)
    /// removes nothing, and the full name is returned.
    /// </summary>
    internal class Document
    {
        public string Name
        {
            get { return FullName.Remove(0, FullName.LastIndexOf(@"\") + 1); }
        }

        public DateTime Date { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// Stored in Settings.WindowLayout. The member names match the gallery element names that
    /// MainWindow_Loaded looks up with FindName.
    /// </summary>
    public enum Layout
    {
        Horizontal = 0,
        Vertical = 1,
        Hidden = 2
    };
}
