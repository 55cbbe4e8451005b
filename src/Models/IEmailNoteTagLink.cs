/*
 * Tags one email note by pairing the note's key with a tag code, which is a string rather than a
 * TKey.
 */
using Talrenia.Common.Models;

namespace Talrenia.EmailNote.Models;

public interface IEmailNoteTagLink<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    TKey EmailNoteID { get; set; }
    string EmailNoteTagCode { get; set; }
    TKey IDEmailNoteTagLink { get; set; }
}
