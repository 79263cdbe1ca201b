/*
 * Converts library error records into data-contract objects that can be sent to the designer
 * client. There are three variants: script errors, control errors, and generic errors. In each
 * one, the error source and error type enums become strings through ToString. The builder uses the
 * script and control variants for preview errors, and the exporter uses the generic one for export
 * errors.
 */
using System;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Diagnostics;
using DevExpress.DalratraReports.UI;

namespace ReportDesignExternalTool.Extensions {
    public static class ErrorDataExtensions {
        /// <summary>
        /// Data must implement IScriptData, or an ArgumentException naming errorData is thrown.
        /// Line, column and error text come from that script data, and the remaining fields come
        /// from the ErrorData itself.
        /// </summary>
        public static ScriptErrorDataInfo ToScriptErrorInfo(this ErrorData errorData) {
            var scriptData = errorData.Data as IScriptData;
            if (scriptData == null) {
                throw new ArgumentException("The 'IScriptData' type is expected for the 'ErrorData.Data' property", "errorData");
            }
            return new ScriptErrorDataInfo {
                Code = errorData.Code,
                Column = scriptData.Column,
                Description = errorData.Description,
                Error = scriptData.Error,
                ErrorSource = errorData.ErrorSource.ToString(),
                ErrorType = errorData.ErrorType.ToString(),
                Line = scriptData.Line,
                Message = errorData.Message
            };
        }
        /// <summary>
        /// The control name comes from Data read as an XRControl. The other fields are copied from
        /// the error record, as in the generic variant.
        /// </summary>
        public static ControlErrorDataInfo ToControlErrorInfo(this ControlErrorData errorData) {
            return new ControlErrorDataInfo() {
                Code = errorData.Code,
                ControlName = (errorData.Data as XRControl).Name,
                Description = errorData.Description,
                ErrorSource = errorData.ErrorSource.ToString(),
                ErrorType = errorData.ErrorType.ToString(),
                Message = errorData.Message,
            };
        }
        /// <summary>
        /// Carries no location or control name. It only holds the code, texts, source and type
        /// shared by all error records.
        /// </summary>
        public static ErrorDataInfo ToErrorInfo(this ErrorData errorData) {
            return new ErrorDataInfo() {
                Code = errorData.Code,
                Description = errorData.Description,
                ErrorSource = errorData.ErrorSource.ToString(),
                ErrorType = errorData.ErrorType.ToString(),
                Message = errorData.Message
            };
        }
    }
}
