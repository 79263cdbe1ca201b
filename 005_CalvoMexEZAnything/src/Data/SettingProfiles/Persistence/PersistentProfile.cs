/*
 * Loads, saves and deletes a setting profile as an XML file on disk, pairing a SettingProfile
 * definition with the file it was read from and the file it will be written to next.
 * PersistentProfile listens to the definition's identity and property events, retargets the
 * pending file name when the name or ID changes, and raises its own change notifications for Name,
 * DateModified and IsSaved. Saving converts the definition's settings into ProfileSetting values,
 * writes a ProfileFile through XmlWriter, and reads it back to validate it. Only then does it
 * delete the previously saved file, if its path differs. ProfileFile and ProfileSetting hold the
 * XML shape and do the element and attribute parsing.
 */
namespace CalvoMex.EZAnything.Data.SettingProfiles.Persistence
{
    using CalvoMex.Data;
    using CalvoMex.Enums;
    using CalvoMex.EZAnything.Data.DynamicSettings;
    using CalvoMex.EZAnything.Data.DynamicSettings.Persistence;
    using CalvoMex.MVVM;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Tracks two files: PreviousFile, the last loaded or saved copy that backs FilePath and
    /// IsSaved, and CurrentFile, the target of the next save. They diverge only when UpdateFileName
    /// retargets CurrentFile, and a successful SaveToDisk brings them back together.
    /// </summary>
    public class PersistentProfile : BindableBase
    {
        public const char INVALID_CHAR_REPLACEMENT = '-';
        public const string XML_EXTENSION = ".xml";
        public const string PROFILE_EXTENSION = "";
        /// <summary>
        /// Filled by GenerateFileName with the profile name and the ID formatted by
        /// UNIQUEID_FORMAT; no extension is appended, so generated file names carry none.
        /// </summary>
        public const string FILENAME_FORMAT = "Profile_{0}_{1}";
        public const string UNIQUEID_FORMAT = "D10";

        private FileInfo _previousFile;
        /// <summary>
        /// Built over the definition's settings in every constructor and passed to
        /// DefaultSettingXmlCommenter in SaveToDisk so that each written setting can get an XML
        /// comment.
        /// </summary>
        private DynamicSettingLookup _settingLookup;

        /// <summary>
        /// The last <see cref="FileInfo"/> that this <see cref="PersistentProfile"/> was saved to.
        /// </summary>
        private FileInfo PreviousFile
        {
            get => this._previousFile;
            set
            {
                // Assigning the same FileInfo instance does nothing; the first assignment, made
                // while the field is still null, only stores the value.
                if (this._previousFile != value)
                {
                    if (this._previousFile != null)
                    {
                        // FilePath's setter is virtual and empty here, so this only has an effect
                        // for subclasses that override it to receive the new full path.
                        this.FilePath = value.FullName;
                    }
                    this._previousFile = value;
                }
            }
        }
        /// <summary>
        /// The current <see cref="FileInfo"/> that this <see cref="PersistentProfile"/> will save to.
        /// </summary>
        private FileInfo CurrentFile { get; set; }
        /// <summary>
        /// Can be set to <c>true</c> on first save.
        /// </summary>
        private bool IsCustomFileName { get; set; }

        public virtual string FilePath
        {
            // Reports the last loaded or saved location, not CurrentFile, so after a rename it
            // keeps the old path until SaveToDisk succeeds.
            get => this.PreviousFile.FullName;
            protected set { }
        }

        public virtual bool IsSaved
        {
            get
            {
                // FileInfo caches its Exists state, so Refresh is required to see files created or
                // deleted since the last check.
                this.PreviousFile.Refresh();
                return this.PreviousFile.Exists;
            }
        }

        public SettingProfile Definition { get; }

        /// <summary>
        /// A null definition name reads as an empty string, matching how ProfileFile.ReadXml treats
        /// an absent Name attribute.
        /// </summary>
        public string Name => this.Definition.Name ?? string.Empty;

        public SettingProfile.ID UniqueID => this.Definition.UniqueID;

        private DateTimeOffset _dateCreated;
        public DateTimeOffset DateCreated
        {
            get => this._dateCreated;
            private set => this.SetValue(ref this._dateCreated, value);
        }

        /// <summary>
        /// Read straight from the definition; Definition_PropertyChanged forwards its change
        /// notification.
        /// </summary>
        public DateTimeOffset DateModified => this.Definition.Date;

        /// <summary>
        /// Builds an instance that shares the template's Definition and file state but takes over
        /// its event subscriptions, so afterwards only the new instance reacts to identity and date
        /// changes. A fresh DynamicSettingLookup is built over the same settings.
        /// </summary>
        protected PersistentProfile(PersistentProfile template)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            this.Definition = template.Definition;
            this._settingLookup = new DynamicSettingLookup(this.Definition.Settings);

            // Detaching the template's handlers first keeps the shared definition from renaming
            // files or raising notifications through both objects.
            this.Definition.IdentityChanged -= template.Definition_IdentityChanged;
            this.Definition.PropertyChanged -= template.Definition_PropertyChanged;

            this.Definition.IdentityChanged += this.Definition_IdentityChanged;
            this.Definition.PropertyChanged += this.Definition_PropertyChanged;

            this.IsCustomFileName = template.IsCustomFileName;
            this.DateCreated = template.DateCreated;
            this.CurrentFile = template.CurrentFile;
            // The backing field is still null here, so the setter stores the template's file
            // without touching FilePath.
            this.PreviousFile = template.PreviousFile;
        }

        /// <summary>
        /// Creates a <see cref="PersistentProfile"/> from an existing XML settings file.
        /// </summary>
        /// <param name="fileInfo">Source file to access.</param>
        public PersistentProfile(FileInfo fileInfo)
        {
            ArgumentException GetArgumentException(Exception inner)
            {
                return new ArgumentException("Not a valid profile.", nameof(fileInfo), inner);
            }

            if (fileInfo == null)
            {
                throw new ArgumentNullException(nameof(fileInfo));
            }

            // A new FileInfo is built from the full path so the Refresh calls in IsSaved work on
            // this instance's own object rather than the caller's.
            this.PreviousFile = this.CurrentFile = new FileInfo(fileInfo.FullName);
            try
            {
                using (FileStream fs = this.CurrentFile.OpenRead())
                {
                    ProfileFile profileFile = ProfileFile.CreateFromXml(fs);
                    // The name counts as custom when it differs from what GenerateFileName
                    // produces for the stored name and ID; such profiles keep their file name when
                    // renamed. The generated name has no extension, so a file named with one, such
                    // as .xml, is treated as custom.
                    this.IsCustomFileName = this.CurrentFile.Name != GenerateFileName(profileFile.Name, (SettingProfile.ID)profileFile.UniqueID);

                    this.DateCreated = profileFile.DateCreated;
                    // Each stored setting becomes a DynamicSetting built from its key, data type
                    // and raw value.
                    IEnumerable<DynamicSetting> dynamicSettings = profileFile.Settings.Select(ps => new DynamicSetting(new DynamicSettingInfo(ps.UniqueKey, new DataTypeValue(ps.DataType, ps.Value))));
                    this.Definition = new SettingProfile((SettingProfile.ID)profileFile.UniqueID, profileFile.DateModified, profileFile.Name, dynamicSettings);
                    this._settingLookup = new DynamicSettingLookup(this.Definition.Settings);

                    this.Definition.IdentityChanged += this.Definition_IdentityChanged;
                    this.Definition.PropertyChanged += this.Definition_PropertyChanged;
                }
            }
            catch (NotSupportedException ex)
            {
                // Bad path formats, access errors, a missing directory and malformed or rejected
                // profile XML are all rethrown as ArgumentException on fileInfo, with the cause
                // kept as the inner exception.
                throw GetArgumentException(ex);
            }
            catch (ArgumentException ex)
            {
                throw GetArgumentException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw GetArgumentException(ex);
            }
            catch (DirectoryNotFoundException ex)
            {
                throw GetArgumentException(ex);
            }
            catch (XmlException ex)
            {
                throw GetArgumentException(ex);
            }
            catch (IOException) // All cases should be above first.
            {
                // DirectoryNotFoundException derives from IOException, so it must be caught before
                // this clause; remaining IO errors, such as a nonexistent file, reach the caller
                // unchanged.
                throw;
            }
        }
        /// <summary>
        /// Creates a <see cref="PersistentProfile"/> from a new profile to a given directory.
        /// </summary>
        public PersistentProfile(SettingProfile.ID uniqueID, string name, DateTimeOffset dateCreated, DateTimeOffset dateModified, DirectoryInfo dirInfo, IEnumerable<DynamicSetting> settings = null)
        {
            ArgumentException GetArgumentException(string paramName, Exception inner)
            {
                // Calls GenerateFileName, which reads Name and UniqueID from Definition, so this
                // helper only works once Definition has been assigned below.
                return new ArgumentException("Cannot be saved to given directory with filename: " + this.GenerateFileName(), paramName, inner);
            }

            if (name == null)
            {
                throw new ArgumentNullException();
            }

            if (dirInfo == null)
            {
                throw new ArgumentNullException();
            }

            this.Definition = new SettingProfile(uniqueID, dateModified, name, settings);
            this._settingLookup = new DynamicSettingLookup(this.Definition.Settings);
            this.Definition.IdentityChanged += this.Definition_IdentityChanged;
            this.Definition.PropertyChanged += this.Definition_PropertyChanged;
            this.DateCreated = dateCreated;

            try
            {
                // The file is placed in dirInfo under the generated name; nothing is written until
                // SaveToDisk, so IsSaved stays false until then unless a file with that name
                // already exists.
                this.PreviousFile = this.CurrentFile = new FileInfo(Path.Combine(dirInfo.FullName, this.GenerateFileName()));
            }
            catch (System.Security.SecurityException ex)
            {
                throw GetArgumentException(nameof(dirInfo), ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw GetArgumentException(nameof(dirInfo), ex);
            }
            catch (PathTooLongException ex)
            {
                throw GetArgumentException(nameof(dirInfo), ex);
            }
        }

        /// <summary>
        /// Writes the profile to CurrentFile, reads it back to prove it parses, deletes the written
        /// file if it does not, and on success deletes PreviousFile when the save went to a
        /// different path. Write and validation failures surface as IOException; failing to remove
        /// the old file is only logged.
        /// </summary>
        public virtual void SaveToDisk()
        {
            void LogOnPreviousDeletionFailed(Exception ex)
            {
                Console.WriteLine("Error: Could not delete previous file " + this.PreviousFile.Name + " after saving " + this.CurrentFile.Name + ".");
                Console.WriteLine(ex.ToString());
            }

            // The settings are materialized with ToArray, so the ProfileFile holds the settings as
            // they are at this point.
            ProfileFile profileFile = new ProfileFile(this.Name, (uint)this.UniqueID, this.DateCreated, this.DateModified, this.Definition.Settings.SelectProfileSettings().ToArray(), new DefaultSettingXmlCommenter(this._settingLookup));


            // Creating the directory succeeds when it already exists, so this only matters for new
            // locations.
            this.CurrentFile.Directory.Create();

            try
            {
                // FileInfo.Create overwrites an existing file, so an earlier copy at the same path
                // is replaced before validation runs.
                using (FileStream fs = this.CurrentFile.Create())
                {
                    ProfileFile.WriteAsXml(profileFile, fs);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access denial is rethrown as IOException so callers handle one exception type
                // for write failures; other IOExceptions from Create propagate as they are.
                throw new IOException("Could not access file location.", ex);
            }

            // Validate profile.
            try
            {
                // Parsing the saved file with the same reader used for loading shows the written
                // profile can be opened again; the parsed result is discarded.
                using (FileStream fs = this.CurrentFile.OpenRead())
                {
                    ProfileFile.CreateFromXml(fs);
                }
            }
            catch (XmlException ex)
            {
                IOException validationEx = new IOException("Saved XML failed to validate.", ex);

                // Try to delete written file regardless of disposed stream.
                ThrowIfTryProfileFileRollbackFails(ref validationEx);

                throw validationEx;
            }
            catch (IOException ex)
            {
                // Both catch branches remove the freshly written file; when that removal fails,
                // the helper replaces ex through the ref parameter with an exception recording
                // both errors.
                if (ThrowIfTryProfileFileRollbackFails(ref ex))
                {
                    throw;
                }

                throw ex;
            }

            // Successful save at this point.
            try
            {
                // The old file is removed only when the save went to a new path and the old file
                // still exists; with equal paths it has just been overwritten.
                if ((this.PreviousFile.FullName != this.CurrentFile.FullName) && this.IsSaved)
                {
                    this.PreviousFile.Delete();
                }
                // Runs only when the deletion did not throw; if it does throw, PreviousFile keeps
                // pointing at the old file and FilePath keeps reporting it.
                this.PreviousFile = this.CurrentFile;
            }
            catch (IOException ex)
            {
                // Deletion failures are written to the console and not thrown, because the new
                // file is already written and validated.
                LogOnPreviousDeletionFailed(ex);
            }
            catch (System.Security.SecurityException ex)
            {
                LogOnPreviousDeletionFailed(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                LogOnPreviousDeletionFailed(ex);
            }

            // Raised after every successful write, whether or not the old file could be removed.
            this.OnPropertyChanged(nameof(this.IsSaved));
        }
        /// <exception cref="IOException"/>
        public virtual void DeleteFromDisk()
        {
            // Deletes the last saved file; nothing happens when it no longer exists, and
            // CurrentFile is left as it is.
            if (!this.IsSaved)
            {
                return;
            }

            try
            {
                this.PreviousFile.Delete();
            }
            catch (System.Security.SecurityException ex)
            {
                // Only SecurityException is wrapped; other exceptions from Delete propagate
                // unchanged.
                throw new IOException("Insufficient permissions to delete file.", ex);
            }

            this.OnPropertyChanged(nameof(this.IsSaved));
        }


        /// <summary>
        /// Retargets CurrentFile to the name generated from the current Name and UniqueID, keeping
        /// its directory; the file on disk is not moved until the next SaveToDisk writes the new
        /// one and deletes the old. Profiles with a custom file name keep their name.
        /// </summary>
        private void UpdateFileName()
        {
            if (this.IsCustomFileName)
            {
                return;
            }

            string newFileName = Path.Combine(this.CurrentFile.DirectoryName, this.GenerateFileName());

            Exception ex = null;
            try
            {
                // Building the FileInfo only checks the path; if it throws, CurrentFile keeps its
                // previous target.
                this.CurrentFile = new FileInfo(newFileName);
            }
            catch (System.Security.SecurityException e)
            {
                ex = e;
            }
            catch (UnauthorizedAccessException e)
            {
                ex = e;
            }
            catch (PathTooLongException e)
            {
                ex = e;
            }

            // Path failures are logged to the console instead of propagated, because this runs
            // inside an event handler of the definition.
            if (ex != null)
            {
                Console.WriteLine("Error: Could not update " + this.CurrentFile.Name + " to " + Path.GetFileName(newFileName) + "!");
                Console.WriteLine(ex.ToString());
            }
            else
            {
                this.OnPropertyChanged(nameof(this.IsSaved));
            }
        }

        /// <summary>
        /// Example: name "A/B" first gives "Profile_A/B_" followed by the formatted ID; '/' is
        /// among Path.GetInvalidFileNameChars, so the result becomes "Profile_A-B_" followed by the
        /// ID. Every other character the running platform forbids in file names is replaced the
        /// same way.
        /// </summary>
        private static string GenerateFileName(string name, SettingProfile.ID uniqueId)
        {
            string profileSaveFile = string.Format(
                PersistentProfile.FILENAME_FORMAT,
                name,
                uniqueId.ToString(PersistentProfile.UNIQUEID_FORMAT));

            // Remove any invalid char.
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                profileSaveFile = profileSaveFile.Replace(invalidChar, PersistentProfile.INVALID_CHAR_REPLACEMENT);
            }

            return profileSaveFile;
        }
        private string GenerateFileName()
        {
            return GenerateFileName(this.Name, this.UniqueID);
        }

        /// <summary>
        /// Only the owned Definition may raise this event. Name is announced unless both old and
        /// new names are null or empty, so a change from null to "" stays silent; the target file
        /// name is regenerated on every identity change, whether name or ID.
        /// </summary>
        private void Definition_IdentityChanged(object sender, SettingProfile.IdentityChangedEventArgs e)
        {
            if (sender != this.Definition)
            {
                throw new ArgumentException("Unexpected sender.", nameof(sender));
            }

            if (e.OldName != e.NewName)
            {
                // Property "" => "" has no change
                if (!string.IsNullOrEmpty(e.OldName) || !string.IsNullOrEmpty(e.NewName))
                {
                    this.OnPropertyChanged(nameof(this.Name));
                }
            }

            this.UpdateFileName();
        }
        /// <summary>
        /// Only date changes are forwarded; other definition properties raise nothing here.
        /// </summary>
        private void Definition_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender != this.Definition)
            {
                throw new ArgumentException("Unexpected sender.", nameof(sender));
            }

            if (e.PropertyName == nameof(SettingProfile.Date))
            {
                // Patch for "creation" on imports.
                if (this.DateCreated > this.DateModified)
                {
                    // If the definition's date moves before DateCreated, DateCreated is pulled
                    // back to it, so creation never comes after modification.
                    this.DateCreated = this.DateModified;
                }

                this.OnPropertyChanged(nameof(this.DateModified));
            }
        }

        public override string ToString()
        {
            // Dates are shown in local time, between the ID and the quoted name on the left and an
            // arrow from creation to modification.
            return string.Format(
                "{0} \"{1}\" ({2} -> {3})",
                this.UniqueID, this.Name, this.DateCreated.LocalDateTime, this.DateModified.LocalDateTime
                );
        }

        /// <param name="validationEx">Encapsulated by <see cref="AggregateException"/> if rollback fails.</param>
        /// <returns><c>true</c> if rollback failed.</returns>
        private bool ThrowIfTryProfileFileRollbackFails(ref IOException validationEx)
        {
            // Deletes the file just written to CurrentFile. On failure it replaces validationEx
            // with an IOException wrapping an AggregateException of the validation error and the
            // deletion error, and returns true; on success validationEx is left unchanged and it
            // returns false.
            Exception rollbackEx = null;
            try
            {
                // FileInfo.Delete does not throw when the file is already gone, so a file that was
                // never created still counts as rolled back.
                this.CurrentFile.Delete();
            }
            catch (IOException ex)
            {
                rollbackEx = ex;
            }
            catch (System.Security.SecurityException ex)
            {
                rollbackEx = ex;
            }

            if (rollbackEx != null)
            {
                validationEx = new IOException("Could not validate written profile.",
                    new AggregateException("Failed to delete invalid profile too.", validationEx, rollbackEx));
            }

            return rollbackEx != null;
        }

        /// <summary>
        /// Serializable form of one setting: a key and a typed value held in a BasicXmlSetting,
        /// which performs the actual XML reading and writing. Conversions link it to
        /// DynamicSetting, BasicXmlSetting and tuples, and equality compares key, data type and
        /// value.
        /// </summary>
        public struct ProfileSetting : IXmlSerializable, IEquatable<ProfileSetting>
        {
            //[XmlElement("Length")]
            private const string ELEMENT_LENGTH = "Length";
            //[XmlElement("Value")]
            private const string ELEMENT_VALUE = "Value";
            //[XmlAttribute("Key")]
            private const string ATTRIBUTE_KEY = "Key";
            //[XmlAttribute("Type")]
            private const string ATTRIBUTE_TYPE = "Type";
            //[XmlAttribute("IsArray")]
            private const string ATTRIBUTE_ISARRAY = "IsArray";
            //[XmlAttribute("Dimension")]
            private const string ATTRIBUTE_DIMENSION = "Dimension";
            //[XmlAttribute("Index")]
            private const string ATTRIBUTE_INDEX = "Index";

            private CalvoMex.EZAnything.Data.DynamicSettings.Persistence.BasicXmlSetting _setting;

            public CalvoMex.EZAnything.Data.DynamicSettings.DynamicSettingInfo.Key UniqueKey => this._setting.UniqueKey;

            public DataType DataType => this._setting.TypedValue.DataType;

            public object Value => this._setting.TypedValue.Value;

            public ProfileSetting(DynamicSettingInfo.Key key, DataTypeValue typedValue)
            {
                this._setting.UniqueKey = key;
                this._setting.TypedValue = typedValue;
            }

            public DataTypeValue AsDataTypeValue() => this._setting.TypedValue;

            public override string ToString()
            {
                return string.Format("({0}): ({1}) {2}", this.UniqueKey, this.DataType, this.Value);
            }

            /// <summary>
            /// Builds a ProfileSetting from a DynamicSetting's key and typed value;
            /// SelectProfileSettings relies on this operator.
            /// </summary>
            public static explicit operator ProfileSetting(CalvoMex.EZAnything.Data.DynamicSettings.DynamicSetting s)
            {
                return new ProfileSetting(s.UniqueKey, s.AsDataTypeValue());
            }

            public static implicit operator CalvoMex.EZAnything.Data.DynamicSettings.Persistence.BasicXmlSetting(ProfileSetting s) => s._setting;
            public static implicit operator ProfileSetting(CalvoMex.EZAnything.Data.DynamicSettings.Persistence.BasicXmlSetting setting)
                => new ProfileSetting() { _setting = setting };

            /// <summary>
            /// These tuple conversions return the wrapped BasicXmlSetting, so they depend on
            /// BasicXmlSetting's own conversions to the same tuple shapes.
            /// </summary>
            public static implicit operator (DynamicSettingInfo.Key UniqueKey, DataType DataType, object Value)(ProfileSetting s) => s._setting;
            public static implicit operator (DynamicSettingInfo.Key UniqueKey, DataTypeValue TypedValue)(ProfileSetting s) => s._setting;

            #region IXmlSerializable

            System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
            {
                return null;
            }

            void IXmlSerializable.WriteXml(XmlWriter writer)
            {
                // Reading and writing are delegated entirely to the wrapped setting; ProfileFile
                // writes the enclosing Setting element around it.
                this._setting.WriteXml(writer);
            }

            void IXmlSerializable.ReadXml(XmlReader reader)
            {
                this._setting.ReadXml(reader);
            }

            #endregion

            #region IEquatable

            public bool Equals(ProfileSetting other) => DynamicSetting.EqualsByProperties(this, other);

            public static bool operator ==(ProfileSetting left, ProfileSetting right) => left.Equals(right);
            public static bool operator !=(ProfileSetting left, ProfileSetting right) => !(left == right);

            public override bool Equals(object obj) => obj is ProfileSetting s ? this.Equals(s) : false;
            /// <summary>
            /// Combines the key, the data type and a value-based hash by repeated multiply-and-add,
            /// with the value hashed through DynamicSetting.GetHashCodeByValue.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = -1938878420;
                hashCode = hashCode * -1521134295 + this.UniqueKey.GetHashCode();
                hashCode = hashCode * -1521134295 + this.DataType.GetHashCode();
                hashCode = hashCode * -1521134295 + DynamicSetting.GetHashCodeByValue(this.Value);
                return hashCode;
            }

            #endregion
        }

        /// <summary>
        /// This schema is representative of an XML file that will be written.
        /// </summary>
        public struct ProfileFile : IXmlSerializable
        {
            //[XmlElement("Profile")] 
            private const string ELEMENT_PROFILE = "Profile";
            //[XmlElement("Setting")] 
            private const string ELEMENT_SETTING = "Setting";
            //[XmlAttribute("Name")]
            private const string ATTRIBUTE_NAME = "Name";
            //[XmlAttribute("UniqueID")]
            private const string ATTRIBUTE_UNIQUEID = "UniqueID";
            //[XmlAttribute("DateModified")]
            private const string ATTRIBUTE_DATEMODIFIED = "DateModified";
            //[XmlAttribute("DateCreated")]
            private const string ATTRIBUTE_DATECREATED = "DateCreated";

            /// <summary>
            /// Used with XmlConvert on both write and read; the format has no time zone offset and
            /// no fractional seconds, so sub-second precision does not survive a save and reload.
            /// </summary>
            private const string FORMAT_DATE = "yyyy-MMM-ddTHH:mm:ss";


            public string Name { get; private set; }
            public uint UniqueID { get; private set; }
            public DateTimeOffset DateCreated { get; private set; }
            public DateTimeOffset DateModified { get; private set; }

            //[XmlArray("Settings")]
            public IReadOnlyList<ProfileSetting> Settings { get; private set; }

            /// <summary>
            /// Optional; when null, WriteXml writes no comments before the settings.
            /// </summary>
            public ISettingXmlCommenter Commenter { get; set; }

            public ProfileFile(string name, uint uniqueId, DateTimeOffset dateCreated, DateTimeOffset dateModified,
                IEnumerable<ProfileSetting> settings, ISettingXmlCommenter commenter = null)
            {
                this.Name = name ?? throw new ArgumentNullException(nameof(name));
                this.UniqueID = uniqueId;

                // Only the DateTime part is kept, so the offset the value carried is dropped and
                // the clock time is turned back into a DateTimeOffset with the local offset.
                this.DateCreated = dateCreated.DateTime;
                this.DateModified = dateModified.DateTime;

                // Settings are copied into a read-only array, so later changes to the passed
                // sequence do not reach this value.
                this.Settings = Array.AsReadOnly((settings ?? throw new ArgumentNullException(nameof(settings))).ToArray());

                this.Commenter = commenter;
            }

            /// <summary>
            /// Parses one Profile element from the stream and returns it. Throws XmlException when
            /// the root element is not Profile, when an attribute cannot be parsed, or when the
            /// element layout does not match.
            /// </summary>
            public static ProfileFile CreateFromXml(Stream xmlStream)
            {
                if (xmlStream == null)
                {
                    throw new ArgumentNullException(nameof(xmlStream));
                }

                // Held as the interface type so ReadXml fills this single boxed value; calling it
                // through a cast on a ProfileFile local would fill a temporary box and lose the
                // result. The unboxing cast at the end returns the filled value.
                IXmlSerializable profile = default(ProfileFile);

                // outer ensures it is a profile
                using (XmlReader reader = XmlReader.Create(xmlStream))
                {
                    IXmlLineInfo lineInfo = reader as IXmlLineInfo;

                    XmlException GetXmlException(string message)
                    {
                        // Positions fall back to 0 when the reader offers no line information.
                        int lineNumber = lineInfo?.LineNumber ?? 0, linePosition = lineInfo?.LinePosition ?? 0;
                        return new XmlException(message, null, lineNumber, linePosition);
                    }

                    // IsStartElement skips the XML declaration and whitespace before checking the
                    // name, so the document's root element must be Profile.
                    if (reader.IsStartElement(PersistentProfile.ProfileFile.ELEMENT_PROFILE))
                    {
                        using (XmlReader profileSubReader = reader.ReadSubtree())
                        {
                            // A subtree reader starts before its root, so one Read moves it onto
                            // the Profile element, where ReadXml reads the attributes; the subtree
                            // also keeps ReadXml from reading past the profile.
                            profileSubReader.Read();
                            profile.ReadXml(profileSubReader);
                        }
                    }
                    else
                    {
                        throw GetXmlException("No Profile element found. Cannot create Profile from XML!");
                    }
                }

                // the profile too at this point, too, is ensured as a profile
                // no need to further ensure internal validity
                return (ProfileFile)profile;
            }

            /// <summary>
            /// Writes a complete XML document with an indented Profile root; the attributes and
            /// Setting children come from ProfileFile's WriteXml.
            /// </summary>
            public static void WriteAsXml(ProfileFile profileFile, Stream writeStream)
            {
                if (writeStream == null)
                {
                    throw new ArgumentNullException(nameof(writeStream));
                }

                // WriteXml is implemented explicitly, so it is only reachable through the
                // interface; the assignment boxes the struct for that call.
                IXmlSerializable serializable = profileFile;

                XmlWriterSettings writerSettings = new XmlWriterSettings()
                {
                    Indent = true
                };

                using (XmlWriter writer = XmlWriter.Create(writeStream, writerSettings))
                {
                    writer.WriteStartDocument();

                    writer.WriteStartElement(PersistentProfile.ProfileFile.ELEMENT_PROFILE);
                    serializable.WriteXml(writer);
                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }
            }

            #region IXmlSerializable

            // consensus suggests this method should always return null
            System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
            {
                return null;
            }

            /// <summary>
            /// Attributes must precede any child content, so they are written before the comments
            /// and Setting elements; the ID is written in plain decimal and the dates in
            /// FORMAT_DATE.
            /// </summary>
            void IXmlSerializable.WriteXml(XmlWriter writer)
            {
                writer.WriteAttributeString(PersistentProfile.ProfileFile.ATTRIBUTE_NAME, this.Name);
                writer.WriteAttributeString(PersistentProfile.ProfileFile.ATTRIBUTE_UNIQUEID, XmlConvert.ToString(this.UniqueID));
                writer.WriteAttributeString(PersistentProfile.ProfileFile.ATTRIBUTE_DATEMODIFIED,
                    XmlConvert.ToString(this.DateModified, PersistentProfile.ProfileFile.FORMAT_DATE));
                writer.WriteAttributeString(PersistentProfile.ProfileFile.ATTRIBUTE_DATECREATED,
                    XmlConvert.ToString(this.DateCreated, PersistentProfile.ProfileFile.FORMAT_DATE));
                foreach (ProfileSetting setting in this.Settings)
                {
                    // 08/30/21: Dynamic setting groups is no longer being used.
                    string comment = this.Commenter?.GetComment(CalvoMex.EZAnything.Data.Models.EZDevice.DynamicSettingGroup.GeneralSettings, setting.UniqueKey, setting.DataType, setting.Value);

                    // must be conditional to ensure formatting
                    if (comment != null)
                    {
                        writer.WriteComment(comment);
                    }

                    // Each setting gets its own Setting element, with the wrapped setting writing
                    // its content inside it.
                    writer.WriteStartElement(PersistentProfile.ProfileFile.ELEMENT_SETTING);
                    (setting as IXmlSerializable).WriteXml(writer);
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Expects the reader on the Profile start element. Name, UniqueID and both dates are
            /// read as attributes before moving inside, then consecutive Setting children are
            /// collected in order. Number and date errors are turned into XmlException carrying the
            /// reader's line position.
            /// </summary>
            void IXmlSerializable.ReadXml(XmlReader reader)
            {
                IXmlLineInfo lineInfo = reader as IXmlLineInfo;

                XmlException GetXmlException(string message, Exception inner)
                {
                    int lineNumber = lineInfo?.LineNumber ?? 0, linePosition = lineInfo?.LinePosition ?? 0;
                    return new XmlException(message, inner, lineNumber, linePosition);
                }

                XmlException GetAttributeXmlException(string attribute, string append, Exception inner)
                {
                    return GetXmlException("\"" + attribute + "\" attribute is " + append + ".", inner);
                }
                XmlException GetAttributeFormatXmlException(string attribute, FormatException inner)
                {
                    return GetAttributeXmlException(attribute, "not in valid format.", inner);
                }
                XmlException GetAttributeOverflowXmlException(string attribute, OverflowException inner)
                {
                    return GetAttributeXmlException(attribute, "too large.", inner);
                }

                // An absent Name attribute becomes an empty string rather than null.
                this.Name = reader.GetAttribute(PersistentProfile.ProfileFile.ATTRIBUTE_NAME) ?? string.Empty;

                try
                {
                    // Example: "4294967296", one past uint.MaxValue, throws OverflowException and
                    // is reported as too large; "abc" throws FormatException and is reported as
                    // not in valid format.
                    this.UniqueID = XmlConvert.ToUInt32(reader.GetAttribute(PersistentProfile.ProfileFile.ATTRIBUTE_UNIQUEID));
                }
                catch (FormatException ex)
                {
                    throw GetAttributeFormatXmlException(PersistentProfile.ProfileFile.ATTRIBUTE_UNIQUEID, ex);
                }
                catch (OverflowException ex)
                {
                    throw GetAttributeOverflowXmlException(PersistentProfile.ProfileFile.ATTRIBUTE_UNIQUEID, ex);
                }

                try
                {
                    // The text must match FORMAT_DATE exactly, as WriteXml produces it; any other
                    // layout fails with FormatException.
                    this.DateModified = XmlConvert.ToDateTimeOffset(reader.GetAttribute(PersistentProfile.ProfileFile.ATTRIBUTE_DATEMODIFIED), PersistentProfile.ProfileFile.FORMAT_DATE);
                }
                catch (FormatException ex)
                {
                    throw GetAttributeFormatXmlException(PersistentProfile.ProfileFile.ATTRIBUTE_DATEMODIFIED, ex);
                }

                try
                {
                    this.DateCreated = XmlConvert.ToDateTimeOffset(reader.GetAttribute(PersistentProfile.ProfileFile.ATTRIBUTE_DATECREATED), PersistentProfile.ProfileFile.FORMAT_DATE);
                }
                catch (FormatException ex)
                {
                    throw GetAttributeFormatXmlException(PersistentProfile.ProfileFile.ATTRIBUTE_DATECREATED, ex);
                }

                // Steps into the Profile element so the reader sits on its first child.
                reader.ReadStartElement(); // <Profile>

                List<ProfileSetting> settings = new List<ProfileSetting>();

                // An element other than Setting ends the loop, after which the closing read below
                // fails with an XmlException unless the profile ends there.
                while (reader.IsStartElement(PersistentProfile.ProfileFile.ELEMENT_SETTING))
                {
                    // Boxed as the interface for the same reason as in CreateFromXml, so ReadXml
                    // fills this box and the cast below reads it back.
                    IXmlSerializable c = default(ProfileSetting);

                    using (XmlReader settingSubReader = reader.ReadSubtree())
                    {
                        settingSubReader.Read();
                        c.ReadXml(settingSubReader);
                    }

                    settings.Add((ProfileSetting)c);
                    // Disposing the subtree reader leaves the outer reader on the Setting end tag,
                    // which this call consumes before the next sibling is checked.
                    reader.ReadEndElement(); // </Setting>
                }

                // The collected settings replace any previous list as a read-only array.
                this.Settings = Array.AsReadOnly(settings.ToArray());

                // In a valid profile, the element <Profile> has children items.
                // However, this was not anticipated, so IsEmptyElement would be true
                // when still not at the end of the profile element.
                if (!reader.IsEmptyElement)
                {
                    reader.ReadEndElement(); // </Profile>
                }
            }

            #endregion
        }
    }

    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Deferred: each DynamicSetting is converted through the explicit ProfileSetting operator
        /// only when the result is enumerated, as SaveToDisk does with ToArray.
        /// </summary>
        public static IEnumerable<PersistentProfile.ProfileSetting> SelectProfileSettings(this IEnumerable<DynamicSetting> settings)
        {
            return settings.Select(s => (PersistentProfile.ProfileSetting)s);
        }
    }
}
