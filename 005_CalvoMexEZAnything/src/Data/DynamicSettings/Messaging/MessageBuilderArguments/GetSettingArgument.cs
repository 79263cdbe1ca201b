/*
 * Packages one or more setting keys with a get command and, when accessed through
 * IDynamicSettingArgument, turns them into the data bytes of the matching GetValues or GetNames
 * command message.
 */
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments
{
    public partial struct GetSettingArgument : IDynamicSettingArgument
    {
        #region Construction
        public DynamicSettingMessage.MessageCommand Command { get; }
        public IReadOnlyList<DynamicSettingInfo.Key> Keys { get; }
        #endregion

        #region Public Constructors
        /// <summary>
        /// For a single key, this wraps it in a one-element sequence and chains to the constructor
        /// that takes a sequence of keys.
        /// </summary>
        public GetSettingArgument(DynamicSettingMessage.MessageCommand command, DynamicSettingInfo.Key settingKey)
            : this(command, Enumerable.Repeat(settingKey, 1)) { }
        #endregion

        #region Private Methods
        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// IDynamicSettingArgument reference.
        /// </summary>
        byte[] IDynamicSettingArgument.GetMessageDataBytes()
        {
            switch (Command)
            {
                case DynamicSettingMessage.MessageCommand.GetValues:
                    // Each key is cast to its ushort value and wrapped as a UShortPayload, and the
                    // list becomes one sequence payload in key order; for example, keys 3 and 7
                    // give a two-element sequence in that order.
                    return new GetValuesCommandMessage(Keys.Select(key => (UShortPayload)(ushort)key).ToSequencePayload()).GenerateMessageDataBytes().ToArray();
                case DynamicSettingMessage.MessageCommand.GetNames:
                    return new GetNamesCommandMessage(Keys.Select(key => (UShortPayload)(ushort)key).ToSequencePayload()).GenerateMessageDataBytes().ToArray();
                default:
                    // Any command other than GetValues or GetNames is rejected here instead of
                    // producing bytes.
                    throw new System.InvalidOperationException($"{nameof(Command)} is set to an invalid value: {Command}.");
            }
        }
        #endregion

        #region Public Overridden Methods
        public override string ToString()
        {
            return $"{nameof(GetSettingArgument)} => {Keys.Count} setting key(s):" + DynamicSettingMessage.PrintKeys(Keys);
        }
        #endregion
    }
}
