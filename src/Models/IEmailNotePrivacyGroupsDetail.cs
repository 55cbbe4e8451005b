/*
 * Holds one role name within a privacy group, so a group's roles are stored as several detail
 * rows.
 */
using Talrenia.Common.Models;

namespace Talrenia.EmailNote.Models;

public interface IEmailNotePrivacyGroupsDetail<TKey> : IAudit where TKey : struct, System.IEquatable<TKey>
{
    TKey EmailNotePrivacyGroupsID { get; set; }
    TKey IDEmailNotePrivacyGroupsDetail { get; set; }
    string RoleName { get; set; }
}
