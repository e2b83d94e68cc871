/*
 * Names the XML file that holds each EGD configuration document, and GetNames lists a subset of
 * those names for code that works through the standard set.
 */
namespace CalleRia.EgdConfig
{
	public class EgdFileNames
	{
		public const string EgdGuiDeviceFileName = @"GuiDevice.xml";
		public const string EgdImplementationProfileFileName = @"EGDProfile.xml";
        public const string EgdSymbolTableFileName = @"SymbolTable.xml";
        public const string EgdProducedDataFileName = @"ProducedData.xml";
        public const string EgdConsumedDataFileName = @"ConsumedData.xml";
        public const string EgdSummaryFileName = @"Summary.xml";
        public const string EgdMasterSymbolTableFileName = @"MasterSymbolTable.xml";
        public const string EgdGeSymbolTableFileName = @"GeSymbolTable.xml";

        /// <summary>
        /// Builds a new array on each call, so changing it affects no other caller; it holds six
        /// names in a fixed order and leaves out the master symbol table and GE symbol table names.
        /// </summary>
        public static string[] GetNames()
        {
            return new string[] { 
                                    EgdGuiDeviceFileName,
                                    EgdImplementationProfileFileName, 
                                    EgdSymbolTableFileName,
                                    EgdProducedDataFileName,
                                    EgdConsumedDataFileName,
                                    EgdSummaryFileName
                                };

        }
    }
}
