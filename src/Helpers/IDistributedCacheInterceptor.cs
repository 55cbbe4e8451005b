using System.Threading.Tasks;

namespace Talrenia.EmailNote.Helpers;

/// <summary>
/// Lets callers transform cache bytes, for example to encrypt, on the way in and out; Get must undo
/// what Set does or cached values will not read back.
/// </summary>
public interface IDistributedCacheInterceptor
{
    /// <summary>
    /// Optional hook that can be used to implement encryption of encoding operations on a cache <see cref="byte[]"/> read. Implement with <see cref="IDistributedCache"/>
    /// </summary>
    /// <param name="data">The data to process before being return by cache</param>
    /// <returns>The data to be returned from cache</returns>
    byte[] GetHook(byte[] data);

    /// <summary>
    /// Optional hook that can be used to implement encryption of encoding operations on a cache <see cref="byte[]"/> write. Implement with <see cref="IDistributedCache"/>
    /// </summary>
    /// <param name="data">The data to process before being stored by cache</param>
    /// <returns>The data to be stored in cache</returns>
    byte[] SetHook(byte[] data);

    /// <summary>
    /// Optional hook that can be used to implement encryption of encoding operations on a cache <see cref="byte[]"/> read async. Implement with <see cref="IDistributedCache"/>
    /// </summary>
    /// <param name="data">The data to process before being return by cache</param>
    /// <returns>The data to be returned from cache</returns>
    Task<byte[]> GetHookAsync(byte[] data);

    /// <summary>
    /// Optional hook that can be used to implement encryption of encoding operations on a cache <see cref="byte[]"/> write async. Implement with <see cref="IDistributedCache"/>
    /// </summary>
    /// <param name="data">The data to process before being stored by cache</param>
    /// <returns>The data to be stored in cache</returns>
    Task<byte[]> SetHookAsync(byte[] data);
}
