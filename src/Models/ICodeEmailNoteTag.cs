/*
 * Describes a tag code that also names, by system code, the tag group it belongs to.
 */
using Talrenia.Common.Models;

namespace Talrenia.EmailNote.Models;

public interface ICodeEmailNoteTag : IAudit, ICode
{
    string EmailNoteTagGroupSys { get; set; }
}
