using System;


namespace CalvoMex.EZAnything.Data.MessageBuilders
{
   /// <summary>
   /// Immutable value pairing a save identifier with a file name; the constructor rejects names of
   /// 32 or more characters.
   /// </summary>
   public struct SaveMeasurementHolder
   {
      public SaveMeasurementIdentifier EnumerationIdentifier { get; }

      ///<summary>The length fo the file path measured in char
      ///</summary>
      public int StringLength { get; }

      ///<summary>The target file path string sent to message builder
      ///</summary>
      public string FileName { get; }
      public SaveMeasurementHolder(SaveMeasurementIdentifier identifier, string fileName)
      {
         if (false == FilePathValid(fileName))
            throw new ArgumentOutOfRangeException(fileName);
         EnumerationIdentifier = identifier;
         StringLength = fileName.Length;
         FileName = fileName;
      }
      /// <summary>
      /// Accepts lengths 0 through 31 only; a null name throws NullReferenceException here rather
      /// than returning false.
      /// </summary>
      public static bool FilePathValid(string fileName)
      {
         if (fileName.Length < 32)
            return true;
         return false;
      }
   }
}
