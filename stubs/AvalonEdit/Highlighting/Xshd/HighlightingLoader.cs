// Stands in for AvalonEdit's .xshd loader: it reads only the definition's name from the root
// element; the rules are not read, since the stand-in editor does no colouring.
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        public static XshdSyntaxDefinition LoadXshd(XmlReader reader)
        {
            reader.MoveToContent();
            return new XshdSyntaxDefinition { Name = reader.GetAttribute("name") };
        }

        public static IHighlightingDefinition Load(XshdSyntaxDefinition syntaxDefinition, IHighlightingDefinitionReferenceResolver resolver)
        {
            return syntaxDefinition;
        }
    }

    public class XshdSyntaxDefinition : IHighlightingDefinition
    {
        public string Name { get; set; }
    }
}
