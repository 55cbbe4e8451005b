/*
 * Stand-in for the maker's Talrenia.Common.Email.Rendering package, which no registry serves. Each
 * preprocessor turns a data- attribute into the Razor block around its element.
 */
using HtmlAgilityPack;

namespace Talrenia.Common.Email.Rendering
{
    /// <summary>
    /// Wraps every element carrying the attribute in the Razor text that Block makes of its value,
    /// and removes the attribute.
    /// </summary>
    public abstract class AttributeBlockPreprocessor : ITemplatePreprocessor
    {
        protected abstract string AttributeName { get; }

        protected abstract string Block(string value);

        public void Process(HtmlDocument html)
        {
            var nodes = html.DocumentNode.SelectNodes("//*[@" + AttributeName + "]");
            if (nodes == null)
            {
                return;
            }

            foreach (var node in nodes)
            {
                var value = HtmlEntity.DeEntitize(node.GetAttributeValue(AttributeName, ""));
                node.Attributes.Remove(AttributeName);
                node.ParentNode.InsertBefore(html.CreateTextNode(Block(value) + " {\r\n"), node);
                node.ParentNode.InsertAfter(html.CreateTextNode("\r\n}"), node);
            }
        }
    }

    /// <summary>data-show-if="condition": the element shows only when the C# condition holds.</summary>
    public class DataShowIf : AttributeBlockPreprocessor
    {
        protected override string AttributeName => "data-show-if";
        protected override string Block(string value) => "@if (" + value + ")";
    }

    /// <summary>data-subtable="Name": the element repeats once per row of ViewBag.Name, read as row.</summary>
    public class DataSubtable : AttributeBlockPreprocessor
    {
        protected override string AttributeName => "data-subtable";
        protected override string Block(string value) => "@foreach (var row in ViewBag." + value + ")";
    }
}
