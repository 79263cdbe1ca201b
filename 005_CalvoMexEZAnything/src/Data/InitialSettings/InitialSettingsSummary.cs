/*
 * Holds a snapshot of initial settings as immutable values: the group checksums, the active
 * profile ID and a list of per-profile checksums. GroupChecksums holds a Factory and a General
 * Pair, and each Pair holds a Default and a Current DynamicSetting.Checksum. Each of the three
 * struct levels provides value equality and hashing over its fields, and each one's == and !=
 * defer to Equals, so comparing two summaries compares down through the nested pairs. ToString
 * composes the same way: the outer text embeds the GroupChecksums text, which embeds each Pair's
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.SettingProfiles;

namespace CalvoMex.EZAnything.Data.InitialSettings
{
    public struct InitialSettingsSummary : IEquatable<InitialSettingsSummary>
    {
        public InitialSettingsSummary(GroupChecksums groupChecksums, SettingProfile.ID activeProfile, IEnumerable<SettingProfileChecksum> profiles)
        {
            Checksums = groupChecksums;
            ActiveProfile = activeProfile;
            // The profiles are copied into a new list, so later changes to the caller's sequence
            // don't show here. A null sequence throws ArgumentNullException before any property is
            // set.
            Profiles = profiles?.ToList() ?? throw new ArgumentNullException(nameof(profiles));
        }

        public GroupChecksums Checksums { get; }

        public SettingProfile.ID ActiveProfile { get; }

        public IEnumerable<SettingProfileChecksum> Profiles { get; }

        public override string ToString()
        {
            return string.Format("{0} | Active: {1} | Profiles: {2}", 
                Checksums, 
                ActiveProfile, 
                SettingProfileChecksum.PrintMany(Profiles));
        }

        public override bool Equals(object obj)
        {
            // Only a boxed InitialSettingsSummary matches; null or any other type gives false
            // rather than throwing.
            if (obj is InitialSettingsSummary)
            {
                var other = (InitialSettingsSummary)obj;
                return Equals(other);
            }
            else return false;
        }

        public bool Equals(InitialSettingsSummary other)
        {
            return Checksums.Equals(other.Checksums) 
                && ActiveProfile.Equals(other.ActiveProfile) 
                && EqualityComparer<IEnumerable<SettingProfileChecksum>>.Default.Equals(Profiles, other.Profiles);
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed, then for each field multiplies by a constant and adds the
            // field's hash, so field order matters. The products overflow and wrap under C#'s
            // default unchecked arithmetic.
            var hashCode = -127033910;
            hashCode = hashCode * -1521134295 + Checksums.GetHashCode();
            hashCode = hashCode * -1521134295 + ActiveProfile.GetHashCode();
            return hashCode * -1521134295 + EqualityComparer<IEnumerable<SettingProfileChecksum>>.Default.GetHashCode(Profiles);
        }

        public static bool operator ==(InitialSettingsSummary left, InitialSettingsSummary right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(InitialSettingsSummary left, InitialSettingsSummary right)
        {
            return !(left == right);
        }

        public struct GroupChecksums : IEquatable<GroupChecksums>
        {
            public GroupChecksums(Pair factory, Pair general)
            {
                this.Factory = factory;
                this.General = general;
            }

            public Pair Factory { get; }

            public Pair General { get; }

            public override string ToString()
            {
                // Doubled braces are literal braces in string.Format, so with pairs printing as
                // #a, #b and #c, #d this gives Factory: {#a, #b}, General: {#c, #d}.
                return string.Format("Factory: {{{0}}}, General: {{{1}}}", 
                    this.Factory, 
                    this.General);
            }

            public override bool Equals(object obj)
            {
                if (obj is GroupChecksums)
                {
                    var other = (GroupChecksums)obj;
                    return Equals(other);
                }
                else return false;
            }

            public bool Equals(GroupChecksums other)
            {
                // Both pairs must match, and each Pair compares its Default and its Current
                // checksum, so a change in any of the four checksums makes two GroupChecksums
                // unequal.
                return Factory.Equals(other.Factory) && General.Equals(other.General);
            }

            public override int GetHashCode()
            {
                var hashCode = -22228800;
                hashCode = hashCode * -1521134295 + Factory.GetHashCode();
                return hashCode * -1521134295 + General.GetHashCode();
            }

            public static bool operator ==(GroupChecksums left, GroupChecksums right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(GroupChecksums left, GroupChecksums right)
            {
                return !(left == right);
            }

            public struct Pair : IEquatable<Pair>
            {
                public Pair(DynamicSetting.Checksum @default, DynamicSetting.Checksum current)
                {
                    this.Default = @default;
                    this.Current = current;
                }

                public DynamicSetting.Checksum Default { get; }
                public DynamicSetting.Checksum Current { get; }

                public override string ToString()
                {
                    return string.Format("#{0}, #{1}",
                        this.Default,
                        this.Current);
                }

                public override bool Equals(object obj)
                {
                    if (obj is Pair)
                    {
                        var other = (Pair)obj;
                        return Equals(other);
                    }
                    else return false;
                }

                public bool Equals(Pair other)
                {
                    return Default.Equals(other.Default) && Current.Equals(other.Current);
                }

                public override int GetHashCode()
                {
                    // Uses the same scheme as the outer hash with its own seed, so swapping
                    // Default and Current usually changes the hash.
                    var hashCode = 1141136808;
                    hashCode = hashCode * -1521134295 + Default.GetHashCode();
                    return hashCode * -1521134295 + Current.GetHashCode();
                }

                public static bool operator ==(Pair left, Pair right)
                {
                    return left.Equals(right);
                }

                public static bool operator !=(Pair left, Pair right)
                {
                    return !(left == right);
                }
            }
        }
    }
}
