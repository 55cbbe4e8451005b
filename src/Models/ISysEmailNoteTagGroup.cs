/*
 * Describes a system tag group code tied to a table name, which tag codes refer to.
 */
using Talrenia.Common.Models;

namespace Talrenia.EmailNote.Models;

public interface ISysEmailNoteTagGroup : ISysCode, IAudit
{
    string TableName { get; set; }
}
