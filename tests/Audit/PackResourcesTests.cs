using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using Xunit;

namespace Tests.Audit
{
    /// <summary>
    /// The window's pictures (start): each pack URI that Audit's code names is an entry of the assembly's
    /// g.resources, where WPF looks it up; a missing one throws inside the constructor, whose catch ends the program.
    /// Read from Audit.exe's metadata and resources as a file, no WPF.
    /// </summary>
    public class PackResourcesTests
    {
        [Fact]
        public void EachPackUriTheCodeNamesIsAResource()
        {
            const string prefix = "pack://application:,,,/";
            using (var pe = new PEReader(File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Audit.exe"))))
            {
                var metadata = pe.GetMetadataReader();
                var named = new List<string>();
                for (var handle = MetadataTokens.UserStringHandle(1); !handle.IsNil; handle = metadata.GetNextHandle(handle))
                    if (metadata.GetUserString(handle).StartsWith(prefix))
                        named.Add(metadata.GetUserString(handle).Substring(prefix.Length).ToLowerInvariant());
                var resource = metadata.ManifestResources.Select(metadata.GetManifestResource).Single(r => metadata.GetString(r.Name) == "Audit.g.resources");
                var data = pe.GetSectionData(pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress + (int)resource.Offset).GetReader();
                var entries = new HashSet<string>();
                using (var reader = new ResourceReader(new MemoryStream(data.ReadBytes(data.ReadInt32()))))
                    for (var entry = reader.GetEnumerator(); entry.MoveNext();)
                        entries.Add((string)entry.Key);

                Assert.NotEmpty(named);
                Assert.Empty(named.Where(name => !entries.Contains(name)));
            }
        }

        /// <summary>
        /// The pictures the code reads through Properties.Resources (the splash image, the active door's picture in
        /// FindRightImage and Utility.GetDoorIcon) are Bitmaps in Audit.Properties.Resources.resources; a missing one
        /// throws MissingManifestResourceException where it is read.
        /// </summary>
        [Fact]
        public void EachPictureTheCodeReadsThroughPropertiesResourcesIsABitmap()
        {
            var resources = typeof(global::Audit.Data.AuditDataContext).Assembly.GetType("Audit.Properties.Resources", true);
            foreach (var name in new[] { "softsplash_Audit_02", "FrontLeftDoor", "RearLeftDoor", "FrontRightDoor", "RearRightDoor", "FrontLeftWindow",
                                         "RearLeftWindow", "FrontRightWindow", "RearRightWindow", "Hood", "Trunk", "carbutton", "NoDoor" })
                Assert.NotNull(resources.GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        }
    }
}
