using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments
{
    public partial struct GetSettingArgument
    {
        /// <summary>
        /// Asks for the values or the names of the given settings, in the given order.
        /// </summary>
        public GetSettingArgument(DynamicSettingMessage.MessageCommand command, IEnumerable<DynamicSettingInfo.Key> settingKeys)
        {
            switch (command)
            {
                case DynamicSettingMessage.MessageCommand.GetValues:
                case DynamicSettingMessage.MessageCommand.GetNames:
                    Command = command;
                    break;
                default:
                    throw new ArgumentException("Invalid MessageCommand.", nameof(command));
            }
            Keys = settingKeys?.ToList() ?? throw new ArgumentNullException(nameof(settingKeys));
        }
    }

    public partial struct SetSettingArgument
    {
        /// <summary>
        /// Sets the given settings to the given values, in the given order.
        /// </summary>
        public SetSettingArgument(DynamicSettingMessage.MessageCommand command, IEnumerable<DynamicSettingValue> settings)
        {
            if (command != DynamicSettingMessage.MessageCommand.SetValues)
                throw new ArgumentException("Invalid MessageCommand.", nameof(command));
            Command = command;
            Settings = settings?.ToList() ?? throw new ArgumentNullException(nameof(settings));
        }
    }
}
