/*
 * Names a privacy group whose key IEmailNote.EmailNotePrivacyGroupsID can point at.
 */
using Talrenia.Common.Models;

namespace Talrenia.EmailNote.Models;

public interface IEmailNotePrivacyGroups<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    string GroupName { get; set; }
    TKey IDEmailNotePrivacyGroups { get; set; }
}
