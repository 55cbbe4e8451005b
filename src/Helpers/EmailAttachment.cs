/*
 * Holds one attachment's file name, raw bytes, content ID and a System.Net.Mail Attachment object.
 */
using System.Net.Mail;

namespace Talrenia.EmailNote.Helpers
{
    public class EmailAttachment
    {
        public string FileName { get; set; }
        public byte[] Data { get; set; }
        public string ContentID { get; set; }
        public Attachment Attachment { get; set; }
    }
}
