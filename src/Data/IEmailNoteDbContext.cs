using System;
using Talrenia.Common.EFCore;
using Talrenia.Attachments.Common.Data;
using Talrenia.EmailNote.Models;

namespace Talrenia.EmailNote.Data;

/// <summary>
/// Provides a base context configuration that you would normally setup in your OnModelCreating method of an EF DbContext.
/// </summary>
/// <typeparam name="TKey">The type to use for the Key of the DB PK</typeparam>
public interface IEmailNoteDbContext<TKey> : IDbContext, IDisposable, IAttachmentsDbContext<TKey> where TKey : struct, IEquatable<TKey>
{
	/// <summary>
	/// An instance of the dbset wrapped in a common class that provides additional meta data operations.
	/// </summary>
	GenericDbSet<IEmailNote<TKey>> EmailNote { get; }

	/// <summary>
	/// Links one email or note to any record by table name and record key, so a note can attach to
	/// several records.
	/// </summary>
	GenericDbSet<IEmailNoteLink<TKey>> EmailNoteLink { get; }
	
	/// <summary>
	/// An instance of the dbset wrapped in a common class that provides additional meta data operations.
	/// </summary>
	GenericDbSet<IEmailTemplate<TKey>> EmailTemplate { get; }
	
	/// <summary>
	/// Pending outgoing mail; each entry points at a stored email note.
	/// </summary>
	GenericDbSet<IEmailQueue<TKey>> EmailQueue { get; }
	
	GenericDbSet<IEmailNoteUserSettings<TKey>> EmailNoteUserSettings { get; }
	
	GenericDbSet<IEmailNoteTagLink<TKey>> EmailNoteTagLink { get; }
	
	/// <summary>
	/// Privacy groups and their detail rows decide which roles may see a private note.
	/// </summary>
	GenericDbSet<IEmailNotePrivacyGroups<TKey>> EmailNotePrivacyGroups { get; }
	
	GenericDbSet<IEmailNotePrivacyGroupsDetail<TKey>> EmailNotePrivacyGroupsDetail { get; }
	
	/// <summary>
	/// Tag codes and tag groups are keyed by code rather than by TKey.
	/// </summary>
	GenericDbSet<ICodeEmailNoteTag> CodeEmailNoteTag { get; }
	
	GenericDbSet<ISysEmailNoteTagGroup> SysEmailNoteTagGroup { get; }
}
