/*
 * Contract for a named engine that renders a template string using a model and extra data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Talrenia.EmailNote.Helpers
{
    public interface IEmailTemplateEngine
    {
        Task<string> RenderAsync(string template, object model, IDictionary<string, object> data);
        string EngineName { get; }
    }
}
