using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    }
}
