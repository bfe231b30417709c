// Stands in for AvalonEdit's TextEditor: a plain multi-line text box with no colouring and no line
// numbers. Text, selection, TextChanged, Drop, FontSize and Undo, Redo, Copy, Cut and Paste come
// from TextBox.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        private readonly TextEditorOptions _options = new TextEditorOptions();

        public TextEditor()
        {
            AcceptsReturn = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            PreviewDragOver += TextEditor_PreviewDragOver;
        }

        private void TextEditor_PreviewDragOver(object sender, DragEventArgs e)
        {
            // A TextBox refuses dragged files; the editor lets them through to its Drop handlers.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        public TextEditorOptions Options
        {
            get { return _options; }
        }

        public bool ShowLineNumbers { get; set; }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }
    }

    public class TextEditorOptions
    {
        public bool AllowScrollBelowDocument { get; set; }
        public bool ConvertTabsToSpaces { get; set; }
        public bool EnableEmailHyperlinks { get; set; }
        public bool EnableHyperlinks { get; set; }
    }
}
