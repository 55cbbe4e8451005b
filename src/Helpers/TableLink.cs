/*
 * Pairs a table name with a record key; the constructor sets both, and both stay writable
 * afterwards.
 */
namespace Talrenia.EmailNote.Helpers
{
    public class TableLink<TKey>
    {
        public string TableName { get; set; }
        public TKey RecordID { get; set; }
        public TableLink(string TableName, TKey RecordID)
        {
            this.TableName = TableName;
            this.RecordID = RecordID;
        }
    }
}
