/*
 * The host's EF Core context: each model set is a DbSet of a plain entity class, handed to the
 * library wrapped in a GenericDbSet.
 */
using Microsoft.EntityFrameworkCore;
using Talrenia.Attachments.Common.Data;
using Talrenia.Common.EFCore;
using Talrenia.EmailNote.Data;
using Talrenia.EmailNote.Models;

namespace Talrenia.EmailNote.Example
{
    /// <summary>
    /// Each model set is exposed twice: as a typed DbSet that EF Core maps and the program queries
    /// directly, and as a GenericDbSet over that same DbSet through which the library works via the
    /// model interfaces.
    /// </summary>
    public class ExampleDbContext : DbContext, IEmailNoteDbContext<int>
    {
        public ExampleDbContext(DbContextOptions<ExampleDbContext> options)
            : base(options)
        {
        }

        /// <summary>
        /// EF Core discovers tables only from these DbSet properties. Two of them carry a "Rows"
        /// suffix because the plain names are taken by the wrapper properties below, and C# allows
        /// no two members with one name.
        /// </summary>
        public DbSet<EmailNoteEntity> EmailNotes { get; set; }
        public DbSet<EmailNoteLinkEntity> EmailNoteLinks { get; set; }
        public DbSet<EmailTemplateEntity> EmailTemplates { get; set; }
        public DbSet<EmailQueueEntity> EmailQueues { get; set; }
        public DbSet<EmailNoteUserSettingsEntity> EmailNoteUserSettingsRows { get; set; }
        public DbSet<EmailNoteTagLinkEntity> EmailNoteTagLinks { get; set; }
        public DbSet<EmailNotePrivacyGroupsEntity> EmailNotePrivacyGroupsRows { get; set; }
        public DbSet<EmailNotePrivacyGroupsDetailEntity> EmailNotePrivacyGroupsDetails { get; set; }
        public DbSet<CodeEmailNoteTagEntity> CodeEmailNoteTags { get; set; }
        public DbSet<SysEmailNoteTagGroupEntity> SysEmailNoteTagGroups { get; set; }
        public DbSet<AttachmentEntity> Attachments { get; set; }

        /// <summary>
        /// Each read builds a new wrapper that holds only the DbSet. Any wrapper instance therefore
        /// queries and adds through this same context, and rows added through it are written by
        /// this context's SaveChangesAsync.
        /// </summary>
        public GenericDbSet<IEmailNote<int>> EmailNote => new GenericDbSet<IEmailNote<int>, EmailNoteEntity>(EmailNotes);
        public GenericDbSet<IEmailNoteLink<int>> EmailNoteLink => new GenericDbSet<IEmailNoteLink<int>, EmailNoteLinkEntity>(EmailNoteLinks);
        public GenericDbSet<IEmailTemplate<int>> EmailTemplate => new GenericDbSet<IEmailTemplate<int>, EmailTemplateEntity>(EmailTemplates);
        public GenericDbSet<IEmailQueue<int>> EmailQueue => new GenericDbSet<IEmailQueue<int>, EmailQueueEntity>(EmailQueues);
        public GenericDbSet<IEmailNoteUserSettings<int>> EmailNoteUserSettings => new GenericDbSet<IEmailNoteUserSettings<int>, EmailNoteUserSettingsEntity>(EmailNoteUserSettingsRows);
        public GenericDbSet<IEmailNoteTagLink<int>> EmailNoteTagLink => new GenericDbSet<IEmailNoteTagLink<int>, EmailNoteTagLinkEntity>(EmailNoteTagLinks);
        public GenericDbSet<IEmailNotePrivacyGroups<int>> EmailNotePrivacyGroups => new GenericDbSet<IEmailNotePrivacyGroups<int>, EmailNotePrivacyGroupsEntity>(EmailNotePrivacyGroupsRows);
        public GenericDbSet<IEmailNotePrivacyGroupsDetail<int>> EmailNotePrivacyGroupsDetail => new GenericDbSet<IEmailNotePrivacyGroupsDetail<int>, EmailNotePrivacyGroupsDetailEntity>(EmailNotePrivacyGroupsDetails);
        /// <summary>
        /// The two code-keyed sets use non-generic interfaces because their key is the string Code
        /// rather than TKey.
        /// </summary>
        public GenericDbSet<ICodeEmailNoteTag> CodeEmailNoteTag => new GenericDbSet<ICodeEmailNoteTag, CodeEmailNoteTagEntity>(CodeEmailNoteTags);
        public GenericDbSet<ISysEmailNoteTagGroup> SysEmailNoteTagGroup => new GenericDbSet<ISysEmailNoteTagGroup, SysEmailNoteTagGroupEntity>(SysEmailNoteTagGroups);
        public GenericDbSet<IAttachment<int>> Attachment => new GenericDbSet<IAttachment<int>, AttachmentEntity>(Attachments);
    }
}
