using Aladdin.HASP;
using DevExpress.Garsator.Core;
using CalvoMex.Data;
using CalvoMex.Debugging;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace CalvoMex.DRM
{
    /// <summary>
    /// Static helpers that encrypt, write, read and hide the licence, device id and tracing files,
    /// and read and write HASP key memory.
    /// </summary>
    public class DRM_Utils
    {
        /// <summary>
        /// Returns the encrypted software license for the given key id
        /// </summary>
        /// <param name="_keyId"></param>
        /// <param name="data"></param>
        /// <returns>encrypted license</returns>
        public static string GetEncryptedSoftwareLicense(int _keyId, EzKeyData data)
        {
            var license = new SoftwareLicense() { KeyId = _keyId, Data = data.ToString() };
            return EncryptSoftwareLicense(license);
        }

        public static string EncryptKeyData(EzKeyData _keyData)
        {
            return GetEncryptedString(_keyData.ToString());
        }

        public static string EncryptSoftwareLicense(SoftwareLicense _license)
        {
            // The licence is stored as JSON before encryption, so ReadSoftwareLicenseFile must
            // decrypt and then deserialize in that order.
            var serialized = JsonConvert.SerializeObject(_license);
            return GetEncryptedString(serialized);
        }

        public static string EncryptTracingInfo(TracingInformation _tmpTracingInfo)
        {
            var json = JsonConvert.SerializeObject(_tmpTracingInfo);
            return GetEncryptedString(json);
        }

        public static string GetEncryptedString(string _notEncryptedString)
        {
            // Every file written here goes through this one encryption with the vendor code, so
            // readers decrypt with the same code.
            return EzKey.Encrypt(_notEncryptedString, EzKey.EzVendorcode);
        }

        /// <summary>
        /// Upon success, returns true and false otherwise
        /// </summary>
        /// <param name="_keyData"></param>
        public static bool ExportKeyDataToFile(EzKeyData _keyData)
        {
            //Generate file name for V2C file
            var now = DateTime.UtcNow;
            // UTC stamp of the form yyyyMMdd_HHmm, e.g. 20240307_0905 for 7 March 09:05, making
            // repeated exports per minute share a name.
            string fileMomentInfo = now.Year.ToString() + now.Month.ToString("00") + now.Day.ToString("00") + "_" + now.Hour.ToString("00") + now.Minute.ToString("00");

            //Create dialog for saving the file
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = Settings.CalvoMexC2VPath,
                FileName = "EZLID_" + _keyData.KeyId_string() + "_" + fileMomentInfo + ".v2c",
                Filter = "(*.v2c)|*.v2c"
            };

            //Using try, because in case of a problem, there should be possibility to show error message
            try
            {
                //Showing dialog and if user chooses OK then save file into the chosen directory and show message that everything is ok
                if (saveFileDialog.ShowDialog() == true)
                {
                    // The header is prepended before encryption, so it sits inside the encrypted
                    // text rather than in front of it.
                    var keyString = EzKey.EzKeyHeader + _keyData.ToString();
                    var encryptedKey = GetEncryptedString(keyString);
                    File.WriteAllText(saveFileDialog.FileName, encryptedKey);
                    _ = DXMessageBox.Show($"Saving license succesful.", "License Burner", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return true;
                }
                // Cancelling the dialog returns false without showing any message.
                return false;
            }
            //An error occured while trying to save file, showing error message
            catch
            {
                _ = DXMessageBox.Show($"An error occured while trying to save license.", "License Burner", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        public static bool WriteSoftwareLicense(int _keyId, EzKeyData data)
        {
            var _encryptedLicense = GetEncryptedSoftwareLicense(_keyId, data);
            return WriteSoftwareLicense(_encryptedLicense);
        }

        public static bool WriteSoftwareLicense(SoftwareLicense _license)
        {
            string _encryptedLicense = EncryptSoftwareLicense(_license);
            return WriteSoftwareLicense(_encryptedLicense);
        }

        public static bool WriteSoftwareLicense(string _encryptedLicense)
        {
            lock (EzKey.SoftwareLicenseFileLock)
            {
                // The lock keeps the attribute reset, write and re-hide from interleaving with a
                // concurrent read or write of the same file.
                return WriteAndHideFile(_path: EzKey.License_Directory(), _filename: Settings.SoftwareLicenseFilename, _content: _encryptedLicense, _errorMessage: "Unable to save encrypted Software License");
            }
        }

        /// <summary>
        /// Writes the content to the file with the specified name and path. The file is set to read-only hidden system
        /// </summary>
        /// <param name="_path">directory</param>
        /// <param name="_filename">file name</param>
        /// <param name="_content">string to be written</param>
        /// <param name="_errorMessage">Debug text to produce if an error occurs</param>
        /// <returns></returns>
        public static bool WriteAndHideFile(string _path, string _filename, string _content, string _errorMessage = "")
        {
            // Returns false instead of throwing, and logs the failure; callers decide how to
            // react.
            var fullpath = System.IO.Path.Combine(_path, _filename);            
            try
            {
                //If an exception is encountered while trying to write to the directory, retri, in case the directory has been made visible by someone else
                try
                {
                    // A read-only file cannot be overwritten, so its attributes are cleared before
                    // writing.
                    if (File.Exists(fullpath))
                        File.SetAttributes(fullpath, FileAttributes.Normal);
                    File.WriteAllText(fullpath, _content);
                }
                catch (System.IO.IOException) { File.WriteAllText(fullpath, _content); }
                catch (Exception e) { throw new Exception(e.Message); }

                // Reapplied after every write, so the file stays read-only, hidden and system
                // between calls.
                var fileAttributes = FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System;

                File.SetAttributes(fullpath, fileAttributes);

                return true;
            }

            catch (Exception ex)
            {
                string message;
                // An empty error message falls back to a generic text naming the file.
                if (_errorMessage != "")
                    message = _errorMessage + ": " + ex;
                else
                    message = $"Couldn't write to {_filename} file: " + ex;

                Debug.WriteLine(message);
                Logger.Log(message, LogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Turns a TracingInformation object into JSON data, then encrypts it before writing to tracing file.
        /// </summary>
        /// <returns></returns>
        public static bool WriteTracingFile(TracingInformation _tracingInfo)
        {
            return WriteTracingFile(EncryptTracingInfo(_tracingInfo));
        }

        public static bool WriteTracingFile(string _content)
        {
            lock (EzKey.TracingInfoFileLock)
            {
                // The tracing file lives in the C2V path, not in the licence directory.
                return WriteAndHideFile(_path: Settings.CalvoMexC2VPath, _filename: Settings.TracingInfoFilename, _content: _content, _errorMessage: "Unable to save encrypted Tracing Info");
            }
        }

        /// <summary>
        /// Returns null if operation failed
        /// </summary>
        /// <param name="_hasp">REFERENCE: the value of hasp could be updated if the login fails and has to be relogged</param>
        /// <returns>contents of the memory buffer</returns>
        public static string ReadHaspMemory(ref Hasp _hasp)
        {
            HaspFile MemoryFile;

            // Filled by FileSize; the whole read-write memory is read, not just the used part.
            int BytesToOperateOn = 0;
            HaspStatus status;
            byte[] FileRead;

            lock (EzKey.HardwareKeyLock)
            {
                MemoryFile = _hasp.GetFile(HaspFileId.ReadWrite);
                status = MemoryFile.FileSize(ref BytesToOperateOn);
                Debug.Assert(status == HaspStatus.StatusOk, $" HaspStatus >> {status} <<");

                //Due to odd timing issues or perhaps something with the HASP lib, this fixes a weird status issue
                if (status == HaspStatus.InvalidParameter)
                {
                    _hasp.Logout();
                    _hasp = new Hasp();
                    status = _hasp.Login(EzKey.EzVendorcode);

                    if (status == HaspStatus.StatusOk)
                    {
                        MemoryFile = _hasp.GetFile(HaspFileId.ReadWrite);
                        status = MemoryFile.FileSize(ref BytesToOperateOn);
                    }
                }

                // Returns null if the size still cannot be read after the retry or the login
                // fails.
                if (status != HaspStatus.StatusOk)
                    return null;

                FileRead = new byte[BytesToOperateOn];
                status = MemoryFile.Read(FileRead, 0, BytesToOperateOn);
            }

            // Stored text is padded with zero bytes to the memory size, so trailing nulls are
            // removed; ASCII means non-ASCII bytes decode as '?'.
            if (status == HaspStatus.StatusOk)
                //Trim off the null padding at the end of the buffer
                return Encoding.ASCII.GetString(FileRead).Trim(new char[] { '\0' });
            else
                return null;
        }

        /// <summary>
        /// Writes to the memory buffer.
        /// </summary>
        /// <param name="_hasp">Hasp object, logged out before logging in again</param>
        /// <param name="_buf">Content to write</param>
        /// <returns></returns>
        public static HaspStatus WriteHaspMemory(Hasp _hasp, string _buf)
        {
            lock (EzKey.HardwareKeyLock)
            {
                // Always starts a new session; the caller's Hasp is logged out and, passed by
                // value, is not replaced for the caller.
                if (_hasp != null)
                    _hasp.Logout();
                _hasp = new Hasp();
                var login = _hasp.Login(EzKey.EzVendorcode);
                if (login != HaspStatus.StatusOk)
                    return login;

                HaspFile MemoryFile = _hasp.GetFile(HaspFileId.ReadWrite);

                //Check the size of the buffer
                int fileSize = 0;
                MemoryFile.FileSize(ref fileSize);

                byte[] buffer = Encoding.ASCII.GetBytes(_buf);
                // Pads with zeros or truncates to the exact memory size, e.g. a 10-byte string
                // into 128 bytes gets 118 zero bytes.
                Array.Resize(ref buffer, fileSize);

                return MemoryFile.Write(buffer, 0, fileSize);
            }
        }

        /// <summary>
        /// Generate a random device id number and write it to the file
        /// </summary>
        /// <returns>New device ID</returns>
        public static int CreateDeviceIdFile()
        {
            Debug.WriteLine("Creating new device id");
            // Next() gives a value from 0 to int.MaxValue - 1, never negative.
            var _deviceId = new Random().Next();
            if (WriteDeviceIdFile(_deviceId, _errorMessage: "Unable to create Device Id file"))
                return _deviceId;
            else
            {
                Logger.Log("Unable to create a Device ID file", LogType.Error);
                // The message box and exit run on the UI thread, since this can be called from a
                // worker thread; the process ends there.
                ShowErrorAndExit("Unable to create temporary file", "File write error");

                // Reached only if the exit does not stop the thread first; returns 0.
                return default;
            }
        }

        /// <summary>
        /// The message box and exit run on the UI thread, since file errors can come from a worker
        /// thread; the process ends there. Kept apart from the file code so that code runs where
        /// WPF is absent.
        /// </summary>
        private static void ShowErrorAndExit(string text, string caption)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _ = DXMessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(0);
            });
        }

        /// <summary>
        /// If there is an error with the file write, return false
        /// </summary>
        /// <returns></returns>
        public static bool WriteDeviceIdFile(int _deviceId, string _errorMessage)
        {
            lock (EzKey.DeviceIdFileLock)
            {
                var path = System.IO.Path.Combine(EzKey.ID_Directory(), Settings.DeviceIdFilename);
                string idString = _deviceId.ToString();
                string encrypted = EzKey.Encrypt(idString, EzKey.EzVendorcode);

                return WriteAndHideFile(_path: EzKey.ID_Directory(), _filename: Settings.DeviceIdFilename, _content: encrypted, _errorMessage: _errorMessage);
            }
        }

        /// <summary>
        /// Out parameters: loginStatusType and DeviceID.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="_loginStatus"></param>
        public static void ReadDeviceIdFile(out EzKey.LoginStatusType _loginStatus, out int deviceId)
        {
            var path = Path.Combine(EzKey.ID_Directory(), Settings.DeviceIdFilename);
            string deviceIdFromFile;
            int _notUsed = 0;

            // The device id lock is held across CreateDeviceIdFile, which takes it again; Monitor
            // locks are reentrant so this does not deadlock.
            lock (EzKey.DeviceIdFileLock)
            {
                try
                {
                    try { deviceIdFromFile = File.ReadAllText(path); }
                    catch (FileNotFoundException e) { throw new FileNotFoundException(e.Message, path); }
                    catch (System.IO.IOException) { deviceIdFromFile = File.ReadAllText(path); }
                    catch (Exception e) { throw new Exception(e.Message); }

                    //Decrypt and split
                    var splitFromFile = EzKey.DecryptAndSplit(deviceIdFromFile, EzKey.EzVendorcode, Settings.StringSeparator);

                    //Pull out the device ID
                    var deviceIdString = splitFromFile[0];
                    // A non-numeric first field leaves deviceId at 0 but still counts as logged
                    // in.
                    _ = int.TryParse(deviceIdString, out deviceId);

                    //Check for Tracing info (optional)
                    if (splitFromFile != null && splitFromFile.Length > 1)
                    {
                        var firstRunDate = splitFromFile[1];
                        _ = int.TryParse(firstRunDate, out _notUsed);
                    }

                    _loginStatus = EzKey.LoginStatusType.LoggedIn;
                }

                catch (FileNotFoundException)
                {
                    // A missing file is treated as a first run: a new random id is created and
                    // written.
                    _loginStatus = EzKey.LoginStatusType.EmptyKey;
                    deviceId = CreateDeviceIdFile();
                }

                catch (Exception)
                {
                    Logger.Log("Unable to read a Device ID file", LogType.Error);
                    ShowErrorAndExit("Unable to read a temporary file", "File read error");

                    // Set so the out parameters are assigned even though the process is exiting.
                    _loginStatus = EzKey.LoginStatusType.BadData;
                    deviceId = 0; //If an error occurs, oh well.   
                }
            }
        }

        /// <summary>
        /// Returns the licence data only when the licence was issued for this device id; otherwise
        /// null, with the reason logged.
        /// </summary>
        public static string GetKeyDataFromKey(int _deviceId, SoftwareLicense _softwareLicense)
        {
            if (_softwareLicense == null)
            {
                Logger.Log("SoftwareLicense file is empty", LogType.Error);
                return null;
            }

            if (_softwareLicense.KeyId == _deviceId)
                return _softwareLicense.Data;
            else
            {
                Logger.Log($"DeviceID file doesn't fit SoftwareLicense file", LogType.Error);
                return null;
            }
        }

        public static SoftwareLicense ReadSoftwareLicenseFile()
        {
            var path = System.IO.Path.Combine(EzKey.License_Directory(), Settings.SoftwareLicenseFilename);
            string encryptedLicense = null;
            string serializedLicense;

            lock (EzKey.SoftwareLicenseFileLock)
            {
                if (File.Exists(path))
                {
                    try 
                    { 
                        encryptedLicense = File.ReadAllText(path);
                        serializedLicense = EzKey.Decrypt(encryptedLicense, EzKey.EzVendorcode);
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("Couldn't read softwarelicense: " + e.Message);
                        return null;
                    }
                }
                else
                {
                    Debug.WriteLine("File doesn't exist: " + path);
                    return null;
                }
            }

            // Deserialization runs outside the lock, since only the file access needs it.
            try
            {
                var license = JsonConvert.DeserializeObject<SoftwareLicense>(serializedLicense);
                return license;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("EZKey: Cannot deserialize ({0})", ex.Message));
                return null;
            }
        }

        public static TracingInformation ReadTracingFile()
        {
            var path = Path.Combine(Settings.CalvoMexC2VPath, Settings.TracingInfoFilename);
            string fileContent = null;

            try
            {
                lock (EzKey.TracingInfoFileLock)
                {
                    // fileContent stays null if the file is missing; the check below then
                    // recreates it.
                    if (File.Exists(path))
                    {
                        fileContent = File.ReadAllText(path);
                    }
                }
                //This indicates no file or file is blank.  Generate a new one
                if (!File.Exists(path) || fileContent == "")
                {
                    var newTracingInformation = new TracingInformation();
                    return WriteTracingFile(newTracingInformation) ? newTracingInformation : null;
                }

            }
            catch (Exception ex)
            {
                Logger.Log("Unable to read a TracingInfo file", LogType.Error);
                Debug.WriteLine(string.Format("TracingInfo: Cannot read file ({0})", ex.Message));
                return null;
            }

            try
            {
                fileContent = EzKey.Decrypt(fileContent, EzKey.EzVendorcode);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("TracingInfo: Cannot decript content ({0})", ex.Message));
                return null;
            }

            try
            {
                var TracingInfo = JsonConvert.DeserializeObject<TracingInformation>(fileContent);
                return TracingInfo;
            }
            catch (Exception ex)
            {
                // Content that decrypts but is not valid JSON is replaced by a fresh tracing file;
                // a decrypt failure only returns null.
                Debug.WriteLine(string.Format("TracingInfo: Cannot deserialize content ({0})", ex.Message));
                //This is unlikely to run but it's possible the file got corrupted somehow.  Generate a new one
                var newTracingInformation = new TracingInformation();
                //Try to overwrite the file.  There's not much else to do if this fails, so return null
                return WriteTracingFile(newTracingInformation) ? newTracingInformation : null;
            }
        }

        /// <summary>
        /// Gives e.g. "HW-1234" or "SW-1234", and "?" for any other key type.
        /// </summary>
        public static string Convert_Id_to_string(EzKey.EzKeyType _keyType, int _keyId)
        {
            if (_keyType == EzKey.EzKeyType.Hardware)
                return "HW" + "-" + _keyId.ToString();
            else if (_keyType == EzKey.EzKeyType.Software)
                return "SW" + "-" + _keyId.ToString();
            return "?";
        }
    }
}
