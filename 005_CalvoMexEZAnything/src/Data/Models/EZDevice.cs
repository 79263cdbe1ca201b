/*
 * Adds device commands to EZDevice: stopping, homing and changing the verification test on a
 * calibrator, saving state to flash, switching UART on or off, asking for the IP address, and the
 * image-sending setting. Each command first checks the device kind or capability, then the
 * connection, then the network channel. If a check fails it reports through OnError and returns
 * without throwing. Otherwise it sends either with SendMessage, which does not wait, or with
 * SendMessageThenWaitForResponseEvent, which waits on one of the events here through its Ref
 * property and a timeout. Send failures are logged, reported, then rethrown.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using SetSettingArgument = CalvoMex.EZAnything.Data.DynamicSettings.Messaging.MessageBuilderArguments.SetSettingArgument;
using CalvoMex.Events;
using CalvoMex.Events.Extensions;
using CalvoMex.EZAnything.IO;
using CalvoMex.EZAnything.Data.Calibration.Messaging;
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Calibration.Messaging.MessageBuilderArguments;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging;
using static CalvoMex.EZAnything.Data.Calibration.Messaging.MessageBuilderArguments.NoArgument;
using CalvoMex.EZAnything.Data.DynamicSettings.Messaging.Interfaces;
using CalvoMex.MVVM;

namespace CalvoMex.EZAnything.Data.Models
{
  public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
  {

    #region BASE STATUS

    public event EventHandler<BaseStatusReceivedEventArgs> BaseStatusReceived;
    /// <summary>
    /// Pairs the event with its add and remove accessors, so a waiting send can attach a handler
    /// for one reply and detach it again.
    /// </summary>
    public EventRef<BaseStatusReceivedEventArgs> BaseStatusReceivedRef => BaseStatusReceived.ByRef(h => BaseStatusReceived += h, h => BaseStatusReceived -= h);

    /// <summary>
    /// Raises BaseStatusReceived with this device as sender. If there are no subscribers, the
    /// null-conditional call does nothing.
    /// </summary>
    public void FireBaseStatusEvent(BaseStatusReceivedEventArgs eventArgs)
    {
      BaseStatusReceived?.Invoke(this, eventArgs);
    }

    #endregion // BASE STATUS

    #region CALIBRATION TARGET CONTROL
    
    /// <summary>
    /// Applies only to SpeedBay devices. The three guards run in a fixed order, so a wrong device
    /// type is reported even when the device is also disconnected. Each guard returns quietly after
    /// OnError, so the caller sees no exception and no "stopped" console line.
    /// </summary>
    public void StopCalibratorTest()
    {
      if (Type != DeviceType.SpeedBay)
      {
        OnError(this, new ErrorEventArgs($"Connected device is not a Calibrator device.", "Stop Calibrator Error - Not Supported", "StopCalibratorTest",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to stop calibrator test!", "Stop Calibrator Error - Not Connected", "StopCalibratorTest",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "Stop Calibrator Error - No Network Channel", "StopCalibratorTest",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }

      // The stop command goes out with no reply predicate or timeout. Reaching the console line
      // below means only that the send returned, not that the calibrator has halted.
      try
      {
        // Note: we are not waiting for responses for this message - we'll simply rely on the continuous unsolicited responses to determine when calibrator actually halted the test.
        SendMessage(MessageType.CalibratorCommands, new NoArgument(CalibratorCommand.Stop));
      }
      catch (Error.Exception e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("Stop Calibrator Test request failed.", "Stop Calibrator Test", "StopCalibratorTest",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        // The exception is rethrown after OnError, so a caller gets both the error event and the
        // exception.
        throw e;
      }
      catch (TimeoutException e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to Stop Calibrator Test request.", "Stop Calibrator Test", "StopCalibratorTest",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }

      // Runs only when the send returned without throwing.
      Console.WriteLine("CALIBRATOR TEST STOPPED!");
    }
    
    /// <summary>
    /// Uses the same guard order as StopCalibratorTest. Unlike that method, it blocks until the
    /// calibrator confirms the command.
    /// </summary>
    public void SetCalibratorHomePosition()
    {
      if (Type != DeviceType.SpeedBay)
      {
        OnError(this, new ErrorEventArgs($"Connected device is not a Calibrator device.", "Set Calibrator Home Position - Not Supported", "SetCalibratorHomePosition",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to set home position!", "Set Calibrator Home Position - Not Connected", "SetCalibratorHomePosition",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "Set Calibrator Home Position - No Network Channel", "SetCalibratorHomePosition",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }

      try
      {
        MessageType messageType = MessageType.CalibratorCommands;
        var messageOutgoing = new NoArgument(CalibratorCommand.Home);
        // Waits up to 8000 ms on ReceivedCalibratorResponse. Only a response whose Command is Home
        // ends the wait, so other calibrator responses that arrive meanwhile are ignored.
        this.SendMessageThenWaitForResponseEvent<ICalibratorMessageEventArgs>(
            messageType,
            ReceivedCalibratorResponseRef,
            8000,
            e => e.Command == CalibratorCommand.Home,
            messageOutgoing
        );
      }
      catch (Error.Exception e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("Set Calibrator Home Position request failed.", "Set Calibrator Home Position", "SetCalibratorHomePosition",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      catch (TimeoutException e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to Set Calibrator Home Position request.", "Set Calibrator Home Position", "SetCalibratorHomePosition",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }

      Console.WriteLine("CALIBRATOR HOME POSITION SET!");
    }
    
    /// <summary>
    /// The chosen VerificationTest is wrapped in SetVerificationTestArgument and sent without
    /// waiting, so the device may not have applied it when this method returns.
    /// </summary>
    public void SetCalibratorVerificationTest(VerificationTest test)
    {
      if (Type != DeviceType.SpeedBay)
      {
        OnError(this, new ErrorEventArgs($"Connected device is not a Calibrator device.", "Set Calibrator Verification Test Error - Not Supported", "SetCalibratorVerificationTest",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to change verification test!", "Set Calibrator Verification Test Error - Not Connected", "SetCalibratorVerificationTest",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }

      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "Set Calibrator Verification Test Error - No Network Channel", "SetCalibratorVerificationTest",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }

      try
      {
        // Note: we are not waiting for responses for this message - we'll simply rely on the continuous unsolicited responses to determine when packet processing actually updates.
        SendMessage(MessageType.CalibratorCommands, new SetVerificationTestArgument(test));
      }
      catch (Error.Exception e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("Set Calibrator Verification Test request failed.", "Set Calibrator Verification Test", "SetCalibratorVerificationTest",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      catch (TimeoutException e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to Set Calibrator Verification Test request.", "Set Calibrator Verification Test", "SetCalibratorVerificationTest",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }

      Console.WriteLine("CALIBRATOR VERIFICATION TEST CHANGED!");
    }
    
    #region CALIBRATOR TARGET STATUS

    /// <summary>
    /// Carries calibrator responses. SetCalibratorHomePosition subscribes to it through
    /// ReceivedCalibratorResponseRef while it waits for the Home reply.
    /// </summary>
    public event EventHandler<ICalibratorMessageEventArgs> ReceivedCalibratorResponse;

    public EventRef<ICalibratorMessageEventArgs> ReceivedCalibratorResponseRef => ReceivedCalibratorResponse.ByRef(h => ReceivedCalibratorResponse += h, h => ReceivedCalibratorResponse -= h);

    /// <summary>
    /// Raises ReceivedCalibratorResponse with this device as sender. A pending home-position wait
    /// can complete only through this call.
    /// </summary>
    public void FireReceivedCalibratorResponse(ICalibratorMessageEventArgs e)
    {
      ReceivedCalibratorResponse?.Invoke(this, e);
    }

    #endregion // CALIBRATOR TARGET STATUS

    #endregion // CALIBRATION TARGET CONTROL

    #region USER FLASH STORAGE

    /// <summary>
    /// Saving to flash is allowed exactly when IsContemporary is true.
    /// </summary>
    public bool CanSaveToFlash => IsContemporary;

    /// <summary>
    /// Option defaults to Everything. The guards report through OnError and return without
    /// throwing. Send failures are rethrown after reporting. Only a successful Factory save goes on
    /// to the clock step at the end.
    /// </summary>
    public void SaveToFlash(SaveToFlashOption option = SaveToFlashOption.Everything)
    {
      if (!CanSaveToFlash)
      {
        OnError(this, new ErrorEventArgs($"This EZDevice does not support saving to flash!", "Save To Flash Error - Not Supported", "SaveToFlash",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to save state to flash memory!", "Save To Flash Error - Not Connected", "SaveToFlash",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "Save To Flash Error - No Network Channel", "SaveToFlash",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }

      try
      {
        // Builds a SetValues settings message over every GeneralSettings entry followed by every
        // FactorySettings entry, cast to DynamicSettingValue. Only its data byte length is kept.
        // The message is never sent, and its size serves only to scale the timeout.
        int messageLength =
          ((IDynamicSettingArgument)new SetSettingArgument(
            DynamicSettingMessage.MessageCommand.SetValues,
            GeneralSettings.Concat(FactorySettings).Select(a => (DynamicSettingValue)a)
            )).GetMessageDataBytes().Length;
        // The timeout grows linearly with the size of the settings data. For a 1000-byte message,
        // (int)(3.7699 * 1000) = 3769, plus 7433 and 10000, gives 21202 ms. With no settings the
        // timeout is 17433 ms.
        int timeout =
          (int)(3.7699 * messageLength) + 7433 + 10000;
        // The option is passed as the message argument. Only a SaveToFlashReceived event with
        // IsReply set ends the wait.
        this.SendMessageThenWaitForResponseEvent<SaveToFlashReceivedEventArgs>(MessageType.SaveToFlash, 
          SaveToFlashReceivedRef, timeout, (rbe) => { return rbe.IsReply; }, option);
      }
      catch (Error.Exception e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice Save to Flash request failed.", "Save to Flash", "SaveToFlash",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      catch (TimeoutException e)
      {
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to Save to Flash request.", "Save to Flash", "SaveToFlash",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      Console.WriteLine("DEVICE STATE SAVED TO FLASH!\n");

      // Reached only when the save did not throw. Errors from SetRtcClock are reported through
      // OnError but not rethrown, so a failed clock step does not make SaveToFlash fail.
      if (option == SaveToFlashOption.Factory)
      {
        // After a Factory Save, send Set RTC Clock (FT) to the device.
        Console.WriteLine("Factory Save detected – sending Set RTC Clock (FT) command...");
        try
        {
          SetRtcClock();
        }
        catch (TimeoutException e)
        {
          Console.WriteLine(e.ToString());
          var eargs = new ErrorEventArgs("EZDevice did not respond to Set RTC Clock request after Factory Save.", "Set RTC Clock", "SaveToFlash",
            e, new EZSimpleDevice(this));
          OnError(this, eargs);
        }
        catch (Error.Exception e)
        {
          Console.WriteLine(e.ToString());
          var eargs = new ErrorEventArgs("EZDevice Set RTC Clock request failed after Factory Save.", "Set RTC Clock", "SaveToFlash",
            e, new EZSimpleDevice(this));
          OnError(this, eargs);
        }
      }
    }

    public event EventHandler<SaveToFlashReceivedEventArgs> SaveToFlashReceived;

    public EventRef<SaveToFlashReceivedEventArgs> SaveToFlashReceivedRef => SaveToFlashReceived.ByRef(h => SaveToFlashReceived += h, h => SaveToFlashReceived -= h);

    public void FireSaveToFlashReceived(SaveToFlashReceivedEventArgs eventArgs)
    {
      SaveToFlashReceived?.Invoke(this, eventArgs);
    }

    #endregion // USER FLASH STORAGE

    #region SYSTEM UART
    /// <summary>
    /// Records the UART state this object believes the device is in. Its setter is private, so it
    /// changes only through SetUARTEnabled and AssumeUartIsDisabled.
    /// </summary>
    public bool IsUARTEnabled
    {
      get => this._isUARTEnabled;
      private set => this.SetValue(ref this._isUARTEnabled, value, field: nameof(IsUARTEnabled));
    }

    /// <summary>
    /// Clears the flag locally without messaging the device. After this, SetUARTEnabled(false)
    /// returns at once as done, while SetUARTEnabled(true) sends the enable request.
    /// </summary>
    public void AssumeUartIsDisabled()
    {
      this.IsUARTEnabled = false;
    }

    /// <summary>
    /// Compares against the cached flag rather than asking the device. When the requested state
    /// already matches, no message is sent.
    /// </summary>
    public void SetUARTEnabled(bool isUARTEnabled, IProgress<ProgressEventArgs> progressHandler = null)
    {
      if (IsUARTEnabled == isUARTEnabled)
      {
        // On this early return, the progress reporter is created from the device itself, not from
        // a NotStarted ProgressEventArgs. The handler sees only a Done state.
        progressHandler?.GetProgressReporter(this).ReportProgress(ProgressEventArgs.ProgressState.Done);
        return;
      }

      bool sent = isUARTEnabled
        ? EnableUART(progressHandler)
        : DisableUART(progressHandler);

      // The flag changes only when the enable or disable call sent the request and returned
      // without throwing. A rethrown send failure or timeout leaves the previous value in place.
      if (sent)
        IsUARTEnabled = isUARTEnabled;
    }

    /// <summary>
    /// Gates both enabling and disabling. Only devices where IsPod is true qualify.
    /// </summary>
    public bool CanEnableUART => IsPod;

    /// <summary>
    /// Returns true only after a matching reply arrives. It returns false for a failed guard and
    /// throws for send failures or timeouts.
    /// </summary>
    private bool EnableUART(IProgress<ProgressEventArgs> progressHandler = null)
    {
      // Precondition failures return false without throwing, so SetUARTEnabled does not record
      // the requested state.
      if (!CanEnableUART)
      {
        OnError(this, new ErrorEventArgs($"This EZDevice does not support enabling UART!", "UART Error - Not Supported", "EnableUART",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return false;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to enable UART!", "UART Error - Not Connected", "EnableUART",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return false;
      }
      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "UART Error - No Network Channel", "EnableUART",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return false;
      }

      // Progress is modelled as one step out of a known total of 1. It moves NotStarted, then
      // Waiting, then either Done with 1 or Error. It is null when no handler was given, hence the
      // null-conditional calls.
      var progress = progressHandler?.GetProgressReporter(new ProgressEventArgs
      {
        Device = new EZSimpleDevice(this),
        State = ProgressEventArgs.ProgressState.NotStarted,
        Progress = 0ul,
        ProgressCertainty = ProgressEventArgs.ValueCertainty.Known,
        Total = 1ul,
        TotalCertainty = ProgressEventArgs.ValueCertainty.Known
      });
      progress?.ReportProgress();
      try
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Waiting);
        int timeoutMilliseconds = 6000;
        // Waits up to 6000 ms. Only a reply of type On ends the wait, so an unsolicited event or
        // an Off reply in that window does not count.
        this.SendMessageThenWaitForResponseEvent<UARTReceivedEventArgs>(MessageType.SetUARTOn,
          UARTReceivedRef, timeoutMilliseconds, (rbe) => { return rbe.IsReply && rbe.Type == UARTReceivedEventArgs.EventType.On; });
      }
      catch (Error.Exception e)
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Error);
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice EnableUART request failed.", "Enable UART", "EnableUART",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      catch (TimeoutException e)
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Error);
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to EnableUART request.", "Enable UART", "EnableUART",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      progress?.ReportProgress(ProgressEventArgs.ProgressState.Done, 1ul);
      return true;
    }

    /// <summary>
    /// Mirrors EnableUART, including the CanEnableUART gate. The difference is the SetUARTOff
    /// message and waiting for an Off reply.
    /// </summary>
    private bool DisableUART(IProgress<ProgressEventArgs> progressHandler = null)
    {
      if (!CanEnableUART)
      {
        OnError(this, new ErrorEventArgs($"This EZDevice does not support disabling UART!", "UART Error - Not Supported", "DisableUART",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return false;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to disable UART!", "UART Error - Not Connected", "DisableUART",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return false;
      }
      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "UART Error - No Network Channel", "DisableUART",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return false;
      }

      var progress = progressHandler?.GetProgressReporter(new ProgressEventArgs
      {
        Device = new EZSimpleDevice(this),
        State = ProgressEventArgs.ProgressState.NotStarted,
        Progress = 0ul,
        ProgressCertainty = ProgressEventArgs.ValueCertainty.Known,
        Total = 1ul,
        TotalCertainty = ProgressEventArgs.ValueCertainty.Known
      });
      progress?.ReportProgress();
      try
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Waiting);
        int timeoutMilliseconds = 6000;
        // Any UARTReceived event that is not a reply of type Off leaves the wait running until the
        // 6000 ms timeout.
        this.SendMessageThenWaitForResponseEvent<UARTReceivedEventArgs>(MessageType.SetUARTOff,
          UARTReceivedRef, timeoutMilliseconds, (rbe) => { return rbe.IsReply && rbe.Type == UARTReceivedEventArgs.EventType.Off; });
      }
      catch (Error.Exception e)
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Error);
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice DisableUART request failed.", "Disable UART", "DisableUART",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      catch (TimeoutException e)
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Error);
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to DisableUART request.", "Disable UART", "DisableUART",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      progress?.ReportProgress(ProgressEventArgs.ProgressState.Done, 1ul);
      return true;
    }

    /// <summary>
    /// Carries UART replies. EnableUART and DisableUART subscribe through UARTReceivedRef for the
    /// duration of their waits.
    /// </summary>
    public event EventHandler<UARTReceivedEventArgs> UARTReceived;

    public EventRef<UARTReceivedEventArgs> UARTReceivedRef => UARTReceived.ByRef(h => UARTReceived += h, h => UARTReceived -= h);

    public void FireUARTReceived(UARTReceivedEventArgs eventArgs)
    {
      UARTReceived?.Invoke(this, eventArgs);
    }

    #endregion // SYSTEM UART

    #region SYSTEM IP ADDRESS

    public event EventHandler<IPAddressReceivedEventArgs> IPAddressReceived;

    public EventRef<IPAddressReceivedEventArgs> IPAddressReceivedRef => IPAddressReceived.ByRef(h => IPAddressReceived += h, h => IPAddressReceived -= h);

    /// <summary>
    /// Internal, so only code in this assembly can feed IP address replies to subscribers and to a
    /// pending InquireIPAddress wait.
    /// </summary>
    internal void FireIPAddressReceived(IPAddressReceivedEventArgs e)
    {
      IPAddressReceived?.Invoke(this, e);
    }

    /// <summary>
    /// Only devices where IsPack is true can be asked for their IP address.
    /// </summary>
    public bool CanInquireIPAddress => IsPack;
    
    /// <summary>
    /// A bare InquireIPAddress() call binds here, because C# prefers the overload that needs no
    /// default arguments. It then forwards to the overload with a null progress handler.
    /// </summary>
    public void InquireIPAddress()
    {
      InquireIPAddress(null);
    }

    /// <summary>
    /// Returns nothing. The address reaches callers only through IPAddressReceived subscribers.
    /// Guard failures are reported and swallowed, while send failures and timeouts are rethrown.
    /// </summary>
    public void InquireIPAddress(IProgress<ProgressEventArgs> progressHandler = null)
    {
      if (!CanInquireIPAddress)
      {
        OnError(this, new ErrorEventArgs($"This EZDevice does not support inquiring IP Address!", "Inquire IP Address Error - Not Supported", "InquireIPAddress",
          new Exception("Device Not Supported"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (this.ConnectionStatus != ConnectionStatuses.Connected)
      {
        OnError(this, new ErrorEventArgs($"EZDevice must be connected to inquire IP Address!", "Inquire IP Address Error - Not Connected", "InquireIPAddress",
          new Exception("Device Not Connected"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }
      if (messagingService?.NetworkChannel == null)
      {
        OnError(this, new ErrorEventArgs($"EZDevice does not have a set Network Channel!", "Inquire IP Address Error - No Network Channel", "InquireIPAddress",
          new Exception("No Network Channel"), (IErrorSource)new EZSimpleDevice(this)));
        return;
      }

      // Same one-step progress model as the UART calls, except that no Waiting state is reported
      // before the send.
      var progress = progressHandler?.GetProgressReporter(new ProgressEventArgs
      {
        Device = new EZSimpleDevice(this),
        State = ProgressEventArgs.ProgressState.NotStarted,
        Progress = 0ul,
        ProgressCertainty = ProgressEventArgs.ValueCertainty.Known,
        Total = 1ul,
        TotalCertainty = ProgressEventArgs.ValueCertainty.Known
      });
      progress?.ReportProgress();
      try
      {
        int timeoutMilliseconds = 5000;
        // No predicate is given, so the first IPAddressReceived event raised within 5000 ms ends
        // the wait, whatever its content.
        this.SendMessageThenWaitForResponseEvent<IPAddressReceivedEventArgs>(
          MessageType.InquireIPAddress, IPAddressReceivedRef, timeoutMilliseconds);
      }
      catch (Error.Exception e)
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Error);
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice IP Address request failed.", "IP Address", "InquireIPAddress",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      catch (TimeoutException e)
      {
        progress?.ReportProgress(ProgressEventArgs.ProgressState.Error);
        Console.WriteLine(e.ToString());
        var eargs = new ErrorEventArgs("EZDevice did not respond to IP Address request.", "IP Address", "InquireIPAddress",
          e, new EZSimpleDevice(this));
        OnError(this, eargs);
        throw e;
      }
      progress?.ReportProgress(ProgressEventArgs.ProgressState.Done, 1ul);
    }

    #endregion // SYSTEM IP ADDRESS

    #region SYSTEM IMAGING

    public event EventHandler<ImageEventArgs> ImageReceived;

    public EventRef<ImageEventArgs> ImageReceivedRef => ImageReceived.ByRef(h => ImageReceived += h, h => ImageReceived -= h);

    /// <summary>
    /// Raises ImageReceived with this device as sender. It is internal, like the IP address one.
    /// </summary>
    internal void FireImageRecieved(ImageEventArgs e)
    {
      ImageReceived?.Invoke(this, e);
    }
    
    /// <summary>
    /// Requires both that the device type can send images and that GeneralSettings holds the key
    /// for sending an image when alignment completes. Either condition alone is not enough.
    /// </summary>
    public bool CanSendImages => Type.CanSendImages() && GeneralSettings.ContainsKey(DynamicSettingInfo.Key.ImagingGeneralSendImageOnAlignmentCompleted);
    public bool SendImages
    {
      get => sendImages;
      // Before general settings are initialized, only the local field changes. Afterwards the
      // value is also written into the matching GeneralSettings entry, then stored locally and
      // announced through SetValue.
      set
      {
        if (_isInitialized_GeneralSettings)
          GeneralSettings[DynamicSettingInfo.Key.ImagingGeneralSendImageOnAlignmentCompleted].Value = value;

        this.SetValue(ref sendImages, value, field: nameof(SendImages));
      }
    }

    /// <summary>
    /// Depends only on the device type, unlike CanSendImages, which also checks the settings.
    /// </summary>
    public bool CanSaveImages => Type.CanSaveImages();
    
    #endregion // SYSTEM IMAGING
  }
}
