/*
 * Stand-in for the maker's Talrenia.Common.Models package, which no registry serves. The library
 * only marks its models with these interfaces and calls none of their members.
 */
namespace Talrenia.Common.Models
{
    /// <summary>Marks an entity whose changes the host audits.</summary>
    public interface IAudit
    {
    }

    /// <summary>Marks a lookup entity keyed by a code.</summary>
    public interface ICode
    {
    }

    /// <summary>Marks a system lookup entity keyed by a code.</summary>
    public interface ISysCode
    {
    }
}
