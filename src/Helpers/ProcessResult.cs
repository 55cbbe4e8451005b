/*
 * Two result holders: one carries the note and queue IDs with the message after queueing, the
 * other the subject and body that RenderTemplate produces.
 */
using Talrenia.EmailNote.Models;

namespace Talrenia.EmailNote.Helpers
{
    public class QueueEmailResult<TKey> where TKey : struct, IEquatable<TKey>
    {
        public TKey IDEmailNote { get; set; }
        public TKey IDEmailQueue { get; set; }
        public IEmailNote<TKey> message { get; set; }
    }
    public class EmailTemplateRenderResult
    {
        public string Subject;
        public string Body;
    }
}
