/*
 * Stand-in for the maker's Talrenia.Attachments.Common.Data and .Helpers packages, which no
 * registry serves: only what the library uses. Attachment rows are kept against any record by table
 * name and record key.
 */
using Talrenia.Common.EFCore;

namespace Talrenia.Attachments.Common.Data
{
    public interface IAttachment<TKey> where TKey : struct, IEquatable<TKey>
    {
        TKey IDAttachment { get; set; }
        string TableName { get; set; }
        TKey RecordID { get; set; }
        string FileName { get; set; }
        byte[] Data { get; set; }
        string ContentID { get; set; }
    }

    public interface IAttachmentsDbContext<TKey> where TKey : struct, IEquatable<TKey>
    {
        GenericDbSet<IAttachment<TKey>> Attachment { get; }
    }
}

namespace Talrenia.Attachments.Common.Helpers
{
    /// <summary>Attachment helper handed to the options classes; the library calls none of its members.</summary>
    public interface IAttachments<TKey> where TKey : struct, IEquatable<TKey>
    {
    }
}
