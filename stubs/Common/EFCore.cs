/*
 * Stand-in for the maker's Talrenia.Common.EFCore package, which no registry serves: only the
 * members the library calls. A host's DbContext satisfies IDbContext as it is, and wraps each of its
 * DbSets in a GenericDbSet so the library can query and add rows through the model interfaces.
 */
using System.Collections;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Talrenia.Common.EFCore
{
    public interface IDbContext
    {
        DatabaseFacade Database { get; }
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// A host DbSet seen through the interface T its entity class implements; queries run in EF Core.
    /// </summary>
    public abstract class GenericDbSet<T> : IQueryable<T> where T : class
    {
        protected abstract IQueryable<T> Query { get; }

        /// <summary>A new, untracked entity of the host's class.</summary>
        public abstract T Create();

        /// <summary>Tracks the entity for insertion on the next SaveChanges.</summary>
        public abstract void Add(T entity);

        public Type ElementType => typeof(T);
        public Expression Expression => Query.Expression;
        public IQueryProvider Provider => Query.Provider;
        public IEnumerator<T> GetEnumerator() => Query.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GenericDbSet<T, TEntity> : GenericDbSet<T> where T : class where TEntity : class, T, new()
    {
        private readonly DbSet<TEntity> set;

        public GenericDbSet(DbSet<TEntity> set)
        {
            this.set = set;
        }

        protected override IQueryable<T> Query => set;
        public override T Create() => new TEntity();
        public override void Add(T entity) => set.Add((TEntity)entity);
    }
}
