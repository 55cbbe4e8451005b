/*
 * Stand-in for the maker's Talrenia.Common.Email package, which no registry serves: the options the
 * library reads. Each preprocessor rewrites the parsed template body before Razor compiles it.
 */
using HtmlAgilityPack;

namespace Talrenia.Common.Email
{
    public interface ITemplatePreprocessor
    {
        void Process(HtmlDocument html);
    }

    public class EmaiClientOptions
    {
        public List<ITemplatePreprocessor> TemplatePreprocessors { get; set; } = new List<ITemplatePreprocessor>();
    }
}
