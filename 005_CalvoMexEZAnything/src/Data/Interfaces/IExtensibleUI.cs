/*
 * Contract for a UI that is loaded with measurements, the current model and location, and one or
 * two extra data strings. It also takes string commands and a command handler delegate set through
 * SetCommandHandler, and can disable its boxes and buttons.
 */
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Interfaces
{
    public interface IExtensibleUI
    {
        void EmptyMeasurements();
        void AddMeasurements(List<Measurement> measurements);
        void SetCurrentModel(Model currentModel);
        void SetCurrentLocation(Location currentLocation);
        void ExtraDataHandler(string data);
        void ExtraDataHandler(string extraData1, string extraData2);
        void DisableAllBoxes();
        void SetCommandHandler(Action<string> command);
        void HandleCommand(string command);
        void DisableUselessButtons();
    }
}
