using System.IO;
namespace DevExpress.PeldaTia.Services {
	/// <summary>
	/// Asks the user for a file to read or write (with the given name, filter and filter index
	/// offered) and opens it; null when the user cancels.
	/// </summary>
	public interface IFileOperationService {
		Stream OpenRead(string fileName, string filter, int filterIndex);
		Stream OpenWrite(string fileName, string filter, int filterIndex);
	}
}
