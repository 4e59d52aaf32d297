/*
 * Declares async saving of a stream to disk under a given file name.
 */
using System.IO;
using System.Threading.Tasks;

namespace IxvoZa.Core
{
    public interface ILocalFileProvider
    {
        Task<string> SaveFileToDisk(Stream stream, string fileName);
	}
}
