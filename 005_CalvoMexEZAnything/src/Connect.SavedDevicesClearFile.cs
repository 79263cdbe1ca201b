using System.IO;

namespace CalvoMex.EZAnything
{
    public partial class Connect
    {
        /// <summary>
        /// Empties the saved-devices file (SealScan's Refresh calls it before a new search); the devices
        /// already in Devices stay, and the next save writes the file again.
        /// </summary>
        public void SavedDevicesClearFile()
        {
            if (_savedDevicesFolder == null)
                return;
            var path = Path.Combine(_savedDevicesFolder, SavedDevicesFileName);
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
