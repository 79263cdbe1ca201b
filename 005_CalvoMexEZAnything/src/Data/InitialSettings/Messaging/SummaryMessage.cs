/*
 * Defines the base for initial-settings messages that carry a settings summary, and the nested
 * value types that make up the summary's byte layout. The summary is two group checksum pairs
 * (Factory, then General, each holding Default then Current), the active profile, and a trailing
 * sequence of per-profile checksums. Each level writes its fields by concatenating their bytes in
 * declaration order and parses them in the same order, passing a shared index by ref so each field
 * starts where the previous one stopped. Equality, hashing and the == and != operators all compare
 * the same fields, so any field added must be added to all of them and to both byte methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using CalvoMex.EZAnything.Data.SettingProfiles.Messaging;


namespace CalvoMex.EZAnything.Data.InitialSettings.Messaging
{
    public abstract class SummaryMessage : InitialSettingsMessage
    {		
        #region Overrides of Message

        /// <summary>
        /// Hides the base Payload with a typed view; the unboxing cast expects the base to hold the
        /// summary that the constructor passed in. The property returns a copy of the struct, so
        /// changes made through it do not reach the stored payload.
        /// </summary>
        public new SettingsSummaryPayload Payload => (SettingsSummaryPayload)base.Payload;

        #endregion

		#region Constructors

        public SummaryMessage(MessageType type, SettingsSummaryPayload summary) : base(type, summary)
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Fixes the type argument of the inherited generic parser to SettingsSummaryPayload.
        /// </summary>
        public static SettingsSummaryPayload ParseSummaryPayload(byte[] payload)
        {
            return ParsePayload<SettingsSummaryPayload>(payload);
        }
        
        /// <summary>
        /// Typed form of the inherited TryParsePayload; the result and the out value come straight
        /// from that call.
        /// </summary>
        public static bool TryParseSummaryPayload(byte[] payload, out SettingsSummaryPayload summary)
        {
            return TryParsePayload(payload, out summary);
        }

        #endregion
        
        #region SettingsSummaryPayload

        /// <summary>
        /// The field order below is the wire order. GetPayloadBytes writes the fields in that order
        /// and ParsePayloadBytes reads them back in the same order.
        /// </summary>
        public struct SettingsSummaryPayload : IPayload, IEquatable<SettingsSummaryPayload>
        {
            #region Fields

            public GroupChecksumsPayload Checksums;
            public UIntPayload ActiveProfile;
            /// <summary>
            /// The profile sequence has no ref parse overload and does not report how far it read,
            /// so it has to stay the last field; nothing placed after it could be located.
            /// </summary>
            public SequencePayload<MultiChecksumMessage.ProfileChecksumPayload> Profiles;

            #endregion
            
            #region Equals

            public bool Equals(SettingsSummaryPayload other)
            {
                return (Checksums.Equals(other.Checksums))
                       && (ActiveProfile.Equals(other.ActiveProfile))
                       && (Profiles.Equals(other.Profiles));
            }

            #endregion

            #region IPayloadSynchronizable
            
            #region Implementation
            
            /// <summary>
            /// Builds the bytes lazily with LINQ Concat: Checksums (four values: Factory Default,
            /// Factory Current, General Default, General Current), then ActiveProfile, then the
            /// profile sequence.
            /// </summary>
            public IEnumerable<byte> GetPayloadBytes()
            {
                return Checksums.GetPayloadBytes()
                                .Concat(ActiveProfile.GetPayloadBytes())
                                .Concat(Profiles.GetPayloadBytes());
            }
            
            /// <summary>
            /// Mutates this struct in place, so call it on a variable rather than on a temporary
            /// copy. The index is a local copy: for example, starting at i, Checksums reads its
            /// four values and moves the index past them, ActiveProfile continues from there, and
            /// the sequence gets the final index by value.
            /// </summary>
            public void ParsePayloadBytes(byte[] payload, int index)
            {
                Checksums.ParsePayloadBytes(payload, ref index);
                ActiveProfile.ParsePayloadBytes(payload, ref index);
                Profiles.ParsePayloadBytes(payload, index);
            }
            
            #endregion
            
            #endregion

            #region Overrides of Object

            public override string ToString()
            {
                // Prints the profile sequence through MultiChecksumMessage.PrintProfileChecksums,
                // not through the sequence's own ToString.
                return $"{Checksums} | Active: {ActiveProfile} | Profiles: {MultiChecksumMessage.PrintProfileChecksums(Profiles)}";
            }
            
            public override bool Equals(object obj)
            {
                return (obj is SettingsSummaryPayload other) && Equals(other);
            }

            /// <summary>
            /// Mixes the same three fields that Equals compares, so equal summaries always get
            /// equal hashes. The unchecked block lets the multiply-and-add wrap around on overflow
            /// instead of throwing in a checked build.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = (-127033910 * -1521134295) + Checksums.GetHashCode();
                    hashCode = (hashCode * -1521134295) + ActiveProfile.GetHashCode();
                    hashCode = (hashCode * -1521134295) + Profiles.GetHashCode();
                    return hashCode;
                }
            }
            
            public static bool operator ==(SettingsSummaryPayload left, SettingsSummaryPayload right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(SettingsSummaryPayload left, SettingsSummaryPayload right)
            {
                return !(left == right);
            }

            #endregion

            #region Nested Types

            /// <summary>
            /// Holds the Factory and General checksum pairs. It is sized, so it can take part in a
            /// ref-index parse and report how far it read.
            /// </summary>
            public struct GroupChecksumsPayload : ISizedPayload, IEquatable<GroupChecksumsPayload>
            {
                #region Fields
            
                public GroupChecksumPairPayload Factory;
                public GroupChecksumPairPayload General;

                #endregion
            
                #region Equals
            
                public bool Equals(GroupChecksumsPayload other)
                {
                    return (Factory.Equals(other.Factory))
                           && (General.Equals(other.General));
                }

                #endregion

                #region IPayloadSynchronizable
                
                #region Implementation
            
                public IEnumerable<byte> GetPayloadBytes()
                {
                    return Factory.GetPayloadBytes()
                                  .Concat(General.GetPayloadBytes());
                }
                
                /// <summary>
                /// Advances the caller's index past both pairs, Factory first, which the parent
                /// relies on to find ActiveProfile.
                /// </summary>
                public void ParsePayloadBytes(byte[] payload, ref int index)
                {
                    Factory.ParsePayloadBytes(payload, ref index);
                    General.ParsePayloadBytes(payload, ref index);
                }
                
                /// <summary>
                /// Value-index overload required by the interface; the advanced index is discarded,
                /// so only use it when nothing follows.
                /// </summary>
                public void ParsePayloadBytes(byte[] payload, int index)
                {
                    ParsePayloadBytes(payload, ref index);
                }

                #endregion
            
                #endregion

                #region Overrides of Object
            
                public override string ToString()
                {
                    return $"Factory: {{{Factory}}}, General: {{{General}}}";
                }
                
                public override bool Equals(object obj)
                {
                    return (obj is GroupChecksumsPayload other) && Equals(other);
                }

                /// <summary>
                /// Combines Factory and General in the same order Equals checks them. Overflow
                /// wraps because of the unchecked block.
                /// </summary>
                public override int GetHashCode()
                {
                    unchecked
                    {
                        var hashCode = (-22228800 * -1521134295) + Factory.GetHashCode();
                        hashCode = (hashCode * -1521134295) + General.GetHashCode();
                        return hashCode;
                    }
                }
                
                public static bool operator ==(GroupChecksumsPayload left, GroupChecksumsPayload right)
                {
                    return left.Equals(right);
                }

                public static bool operator !=(GroupChecksumsPayload left, GroupChecksumsPayload right)
                {
                    return !(left == right);
                }
                
                #endregion

                #region Nested Types
                
                /// <summary>
                /// Holds the Default and Current checksums of one group; on the wire, Default comes
                /// before Current.
                /// </summary>
                public struct GroupChecksumPairPayload : ISizedPayload, IEquatable<GroupChecksumPairPayload>
                {
                    #region Fields
            
                    public UIntPayload Default;
                    public UIntPayload Current;

                    #endregion
            
                    #region Equals
            
                    public bool Equals(GroupChecksumPairPayload other)
                    {
                        return (Default.Equals(other.Default))
                               && (Current.Equals(other.Current));
                    }

                    #endregion

                    #region IPayloadSynchronizable
                
                    #region Implementation
            
                    public IEnumerable<byte> GetPayloadBytes()
                    {
                        return Default.GetPayloadBytes()
                                      .Concat(Current.GetPayloadBytes());
                    }
                    
                    /// <summary>
                    /// Each UIntPayload moves the shared index forward, so Current is read
                    /// immediately after Default.
                    /// </summary>
                    public void ParsePayloadBytes(byte[] payload, ref int index)
                    {
                        Default.ParsePayloadBytes(payload, ref index);
                        Current.ParsePayloadBytes(payload, ref index);
                    }
                    
                    public void ParsePayloadBytes(byte[] payload, int index)
                    {
                        ParsePayloadBytes(payload, ref index);
                    }

                    #endregion
                
                    #endregion

                    #region Overrides of Object
            
                    public override string ToString()
                    {
                        // Renders the two values as "#default, #current", each prefixed with '#'.
                        return $"#{Default}, #{Current}";
                    }
                    
                    public override bool Equals(object obj)
                    {
                        return (obj is GroupChecksumPairPayload other) && Equals(other);
                    }

                    /// <summary>
                    /// Hashes Default and Current, the fields Equals compares, with wrapping
                    /// arithmetic.
                    /// </summary>
                    public override int GetHashCode()
                    {
                        unchecked
                        {
                            var hashCode = (1141136808 * -1521134295) + Default.GetHashCode();
                            hashCode = (hashCode * -1521134295) + Current.GetHashCode();
                            return hashCode;
                        }
                    }
                    
                    public static bool operator ==(GroupChecksumPairPayload left, GroupChecksumPairPayload right)
                    {
                        return left.Equals(right);
                    }

                    public static bool operator !=(GroupChecksumPairPayload left, GroupChecksumPairPayload right)
                    {
                        return !(left == right);
                    }
                    
                    #endregion
                }
                
                #endregion
            }
            
            #endregion
        }

        #endregion
    }
}
