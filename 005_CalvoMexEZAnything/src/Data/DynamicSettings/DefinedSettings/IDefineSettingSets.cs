/*
 * Declares an internal contract whose implementers provide one parameterless, void registration
 * method.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings;

internal interface IDefineSettingSets
{
    public void RegisterDefinedSets();
}
