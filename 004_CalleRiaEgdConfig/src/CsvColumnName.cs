namespace CalleRia.EgdConfig
{
    /// <summary>
    /// CSV column names of a required producer, the producer a consumer reads from. The IP
    /// address columns take the address index as a suffix, e.g. ReqProdIPAddress0.
    /// </summary>
    public static class CsvColumnName
    {
        public const string ReqProdName = "ReqProdName";
        public const string ReqProdProducerId = "ReqProdProducerId";
        public const string ReqProdIPAddress = "ReqProdIPAddress";
        public const string ReqProdHostName = "ReqProdHostName";
        public const string ReqProdSubnetMask = "ReqProdSubnetMask";
    }
}
