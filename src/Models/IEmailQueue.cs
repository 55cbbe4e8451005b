/*
 * Describes one queued send of an email note, with attempt count, status text and the optional
 * user settings to send with.
 */
namespace Talrenia.EmailNote.Models;

using Talrenia.Common.Models;

public interface IEmailQueue<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    int Attempts { get; set; }
    TKey EmailNoteID { get; set; }
    TKey? EmailNoteUserSettingsID { get; set; }
    TKey IDEmailQueue { get; set; }
    string ReplyTo { get; set; }
    string Status { get; set; }
}
