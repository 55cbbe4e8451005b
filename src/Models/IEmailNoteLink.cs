/*
 * Attaches an email note to a record anywhere by pairing a table name with that table's record
 * key.
 */
namespace Talrenia.EmailNote.Models;

using Talrenia.Common.Models;

public interface IEmailNoteLink<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    TKey EmailNoteID { get; set; }
    TKey IDEmailNoteLink { get; set; }
    TKey RecordID { get; set; }
    string TableName { get; set; }
}
